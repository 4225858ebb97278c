/*
 * Registry keyed by Type: Feature stores an object under a type, Find looks one up, Features lists
 * them all, and RemoveFeature drops one.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Beldevo.Workflow.Process
{
    public interface IFeatures
    {
        void Feature(Type type, object obj);

        object Find(Type feature);

        ICollection Features();

        void RemoveFeature(Type type);
    }
}
