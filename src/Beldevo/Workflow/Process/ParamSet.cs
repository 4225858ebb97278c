/*
 * Declares an empty serializable class with no members.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Ghost;
using Beldevo.Contexting;
using Beldevo.PlatformServices;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public class ParamSet
    {
    }
}
