/*
 * Extension overloads let callers pass a ParamIndex instead of a raw index. Each one casts the
 * index to uint and forwards to the matching IParamAccess method, adding no other logic.
 */
using Beldevo.Color.IJP;
using System.Text;

namespace Beldevo.Workflow.Resource.IJP
{
    public static class ParamExtension
    {
        #region Set

        public static void SetFloat(this IParamAccess obj, ParamIndex index, float val)
        {
            // The uint passed on is the enum member's underlying numeric value.
            obj.SetFloat((uint)index, val);
        }

        public static void SetFloatPair(this IParamAccess obj, ParamIndex index,
            float val1, float val2)
        {
            obj.SetFloatPair((uint)index, val1, val2);
        }

        public static void SetInt32(this IParamAccess obj, ParamIndex index, int val)
        {
            obj.SetInt32((uint)index, val);
        }

        public static void SetString(this IParamAccess obj, ParamIndex index, string val)
        {
            obj.SetString((uint)index, val);
        }

        /// <summary>
        /// A read placed among the setters; it forwards in the same way.
        /// </summary>
        public static string GetString(this IParamAccess obj, ParamIndex index)
        {
            return obj.GetString((uint)index);
        }

        public static void SetFloatList(this IParamAccess obj, ParamIndex index, float[] val)
        {
            obj.SetFloatList((uint)index, val);
        }

        public static void SetInt32Pair(this IParamAccess obj, ParamIndex index,
            int val1, int val2)
        {
            obj.SetInt32Pair((uint)index, val1, val2);
        }
        #endregion
    }
}
