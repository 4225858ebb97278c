/*
 * Collection of resource instances with Add and Remove, plus a Broken flag for the whole cluster.
 */
using System.Collections.Generic;
using System.Collections;

namespace Beldevo.Workflow.Resource
{
    public interface IResCluster
    {
        ICollection Items { get; }

        bool Broken { get; }

        void Add(IResInst instance);

        void Remove(IResInst instance);
    }

}
