/*
 * Records every read and write made through an IParamAccess while passing each call on to Inner.
 * Reads are logged after Inner returns, so a read that throws leaves no entry. Writes are logged
 * before Inner is called, so a write that throws is still recorded. Each entry is an action line
 * such as "Get 5:" followed by a val1 line and a val2 line, and Result returns all the text
 * gathered so far.
 */
using Beldevo.Color.IJP;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Beldevo.Workflow.Process.IJP
{
    public class ParamLog : IParamAccess
    {
        /// <summary>
        /// Only grows; nothing in this class clears it.
        /// </summary>
        private StringBuilder Buf = new StringBuilder(1024);

        public IParamAccess Inner { get; set; }

        public string Result { get { return Buf.ToString(); } }

        /// <summary>
        /// Each element is followed by a space, so an int array {1, 2} becomes "1 2 " with a
        /// trailing space.
        /// </summary>
        private void Append(System.Collections.IList l)
        {
            foreach (object a in l)
            {
                Buf.Append(a);
                Buf.Append(' ');
            }
        }

        /// <summary>
        /// Writes one line of the form "name: value". Null prints as null, and any IList, arrays
        /// included, is listed element by element. A string is not an IList, so it prints whole.
        /// </summary>
        private void AppendVal(string name, object val)
        {
            Buf.Append(name + ": ");
            if (val == null)
            {
                Buf.Append("null");
            }
            else if (val is System.Collections.IList) { Append((System.Collections.IList)val); }
            else
            {
                Buf.Append(val);
            }
            Buf.AppendLine();
        }

        /// <summary>
        /// For example, a Get of index 5 returning 1.5 adds the lines "Get 5:", "val1: 1.5" and
        /// "val2: null".
        /// </summary>
        private void Append(string action, uint index, object val1, object val2)
        {
            Buf.AppendFormat("{0} {1}:", action, index);
            Buf.AppendLine();
            AppendVal("val1", val1);
            AppendVal("val2", val2);
        }
        private void AppendGet(uint index, object val1, object val2)
        {
            Append("Get", index, val1, val2);
        }

        /// <summary>
        /// Single-value entries always log null as val2.
        /// </summary>
        private void AppendGet(uint index, object val) { AppendGet(index, val, null); }

        private void AppendSet(uint index, object val1, object val2)
        {
            Append("Set", index, val1, val2);
        }

        private void AppendSet(uint index, object val) { AppendSet(index, val, null); }

        public float GetFloat(uint index)
        {
            float val = Inner.GetFloat(index);
            AppendGet(index, val);
            return val;
        }

        public float[] GetFloatList(uint index)
        {
            float[] val = Inner.GetFloatList(index);
            AppendGet(index, val);
            return val;
        }

        public void GetFloatPair(uint index, ref float val1, out float val2)
        {
            // val1 is a ref parameter, so the logged value is the one Inner leaves in it, not the
            // one passed in.
            Inner.GetFloatPair(index, ref val1, out val2);
            AppendGet(index, val1, val2);
        }

        public int GetInt32(uint index)
        {
            int val = Inner.GetInt32(index);
            AppendGet(index, val);
            return val;
        }

        public int[] GetInt32List(uint index)
        {
            int[] val = Inner.GetInt32List(index);
            AppendGet(index, val);
            return val;
        }

        public void GetInt32Pair(uint index, out int val1, out int val2)
        {
            Inner.GetInt32Pair(index, out val1, out val2);
            AppendGet(index, val1, val2);
        }

        public string GetIntString(uint index, out int val1)
        {
            string val = Inner.GetIntString(index, out val1);
            // The returned string is logged as val1 and the out int as val2. GetStringInt below
            // logs the int first and the string second.
            AppendGet(index, val, val1);
            return val;
        }

        public string[] GetStrList(uint index)
        {
            string[] val = Inner.GetStrList(index);
            AppendGet(index, val);
            return val;
        }

        public string GetString(uint index)
        {
            string val = Inner.GetString(index);
            AppendGet(index, val);
            return val;
        }

        public int GetStringInt(uint index, out string val1)
        {
            int val = Inner.GetStringInt(index, out val1);
            AppendGet(index, val, val1);
            return val;
        }

        public void SetFloat(uint index, float val)
        {
            // Logged before forwarding, so the entry exists even if Inner throws.
            AppendSet(index, val);
            Inner.SetFloat(index, val);
        }

        public void SetFloatList(uint index, float[] val)
        {
            AppendSet(index, val);
            Inner.SetFloatList(index, val);
        }

        public void SetFloatPair(uint index, float val1, float val2)
        {
            AppendSet(index, val1, val2);
            Inner.SetFloatPair(index, val1, val2);
        }

        public void SetInt32(uint index, int val)
        {
            AppendSet(index, val);
            Inner.SetInt32(index, val);
        }

        public void SetInt32List(uint index, int[] val)
        {
            AppendSet(index, val);
            Inner.SetInt32List(index, val);
        }

        public void SetInt32Pair(uint index, int val1, int val2)
        {
            AppendSet(index, val1, val2);
            Inner.SetInt32Pair(index, val1, val2);
        }

        public void SetIntString(uint index, int val1, string val2)
        {
            // Argument order is kept: the int is logged as val1 and the string as val2.
            AppendSet(index, val1, val2);
            Inner.SetIntString(index, val1, val2);
        }

        public void SetStrList(uint index, string[] val)
        {
            AppendSet(index, val);
            Inner.SetStrList(index, val);
        }

        public void SetString(uint index, string val)
        {
            AppendSet(index, val);
            Inner.SetString(index, val);
        }

        public void SetStringInt(uint index, string val1, int val2)
        {
            AppendSet(index, val1, val2);
            Inner.SetStringInt(index, val1, val2);
        }
    }
}
