/*
 * Serializable merge parameters, filled either from the JDF's SeparationControlParams attributes
 * in ParseParam or directly without a JDF in SetParamNoJdf. ParseParam sets the merge type, output
 * rule, rename flag, output name and output path. The IParam source and destination members all
 * throw NotSupportedException, so callers must read these properties instead.
 */
using System;
using System.Xml;

using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Process;


namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF {
	[Serializable]
	public class PDFParam : BaseParam<JDF.MergedData> {
		public MergeType mergetype { get; private set; }
		public bool OutputRule { get; private set; }
		public bool OutputRename { get; private set; }
		public string OutputName { get; private set; }

		public string FirstFileName {
			get;
			set;
		}

		public string OutPutFilePath {
			get;
			private set;
		}

		public override void ParseParam() {
			// A JDF with no SeparationControlParams leaves ctrl null, and the next GetAttribute
			// then throws.
			XmlElement ctrl = base.Oper.Root.SelectSingleNode(".//" + "SeparationControlParams") as XmlElement;

			string MergeSigstr = ctrl.GetAttribute("FZ_SigNumMerge");
			this.mergetype = MergedDataParser.GetMergeType(ctrl.GetAttribute("FZ_MergeRule").ToLower(), MergeSigstr);
			// OutputRule stays true unless FZ_OutputRule equals addpostfix ignoring case; for
			// example, "AddPostfix" sets it to false.
			this.OutputRule = true;

			string OutputRule = ctrl.GetAttribute("FZ_OutputRule");
			if (String.Compare(OutputRule, "addpostfix", true) == 0) {
				this.OutputRule = false;
			}

			this.OutputRename = ctrl.JDFBool("FZ_OutputRename");
			this.OutputName = ctrl.GetAttribute("FZ_OutputName");

			OutPutFilePath = ParseJDF.GetOutPutPath(base.Oper);
		}

		public void SetParamNoJdf(MergeType type, string outName) {
			this.mergetype = type;

			this.OutputName = outName;

			this.OutputRename = false;

			// Without a JDF, the output name also serves as the output path, and OutputRule keeps
			// whatever value it already had.
			this.OutPutFilePath = outName;
		}

        #region IParam成员

        public override MergedData Dest() {
            throw new NotSupportedException();
        }

        public override string SourcePathName {
            get { throw new NotSupportedException(); }
        }

        public override string SourceFileName {
            get { throw new NotSupportedException(); }
        }

        public override string DestPathName {
            get { throw new NotSupportedException(); }
        }

        public override string DestFileName {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
