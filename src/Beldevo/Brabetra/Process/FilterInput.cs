using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点输入的过滤: 流入、并入、设定与提交的资源只留 Call 接受的, 其余交给 Next
    /// </summary>
    public class FilterInput : NodeServiceWrap<INodeProcess>, INodeProcess
    {
        /// <summary>资源可否作本节点的输入</summary>
        public Func<IResource, bool> Call { get; set; }

        public bool Hold
        {
            get { return Next.Hold; }
            set { Next.Hold = value; }
        }

        public IEnumerable<IResource> Input
        {
            get { return Next.Input; }
            set { Next.Input = Accept(value); }
        }

        public void Merge(IEnumerable<IResource> res)
        {
            Next.Merge(Accept(res));
        }

        /// <summary>没有可接受的资源则不提交, 返回 -1</summary>
        public int FlowIn(IEnumerable<IResource> res, int prior)
        {
            var list = Accept(res);
            if (list.Count == 0)
            {
                return -1;
            }
            return Next.FlowIn(list, prior);
        }

        public int Commit(IEnumerable<IResource> res, int prior, params string[] extensions)
        {
            return Next.Commit(Accept(res), prior, extensions);
        }

        private List<IResource> Accept(IEnumerable<IResource> res)
        {
            return res.Where(Call).ToList();
        }
    }
}
