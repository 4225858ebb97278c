/*
 * Builds and returns a process host for proof color work. It creates the host and applies the
 * resource-based setup. It then installs the fail-safe, the proof run, the color data divider and
 * the proof wrappers, followed by the color initial, source, destination and parameter plugins.
 * Last come the progress wrapper, tracing under the name Brabetra.ProofColor, and message
 * reporting.
 */
namespace Beldevo.Brabetra.JTP.Proof
{
	using Beldevo.Workflow.Process;
	using Beldevo.Workflow.Process.ProofColor;
	using Beldevo.Brabetra.JTP.Proof.ProofColor;

	public class ProofColorSlave
	{
		public static IProcessHost BuildAndInitSlave()
		{
			IProcessHost host = ProcessingExAct.Activate();
			Processing.ResourceBasedV(host);
			host.Install(new FailSafe());

			host.Install(new RunProof());
			host.Install(new PIDivideColorData());
			// WrapChainOrdered is installed with -10 before WrapProofProc, which is added as a
			// chained IWrapInputV filter.
			FilterChain.InstallFilter<IWrapInputV>(host, new WrapChainOrdered(-10));
			FilterChain.InstallFilter<IWrapInputV, WrapProofProc>(host);

			host.Install(new PIProofColorInitial());
			host.Install(new PIProofColorSrc());
			host.Install(new PIProofColorDst());
			FilterChain.InstallFilter<IWrapInputV, WrapProofParam>(host);
			host.Install(new PIProofColorParam());
			FilterChain.InstallFilter<IWrapInputV, WrapProgress>(host);
			host.Install(new PITraceProvider("Brabetra.ProofColor"));
			host.Install(new PITraceProof());
			host.Install(new PIReportMsg());
			return host;
		}
	}
}
