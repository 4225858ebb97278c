/*
 * Turns a processed proof colour file into a TIFF page product and signals it to the host. An
 * ".mcf" source is not processed; the original document item is signalled as the product and 0 is
 * returned. Any other file runs through Process8. On a zero result, four CMYK plate files named
 * after the destination image are attached to a new TiffPage, a product is activated and
 * signalled, and the processor's result is returned. A non-zero result raises no signal.
 */
using System;
using System.IO;
using Beldevo.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Workflow.Document;
using Beldevo.Color.ProofColor;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.Proof.Rip;
namespace Beldevo.Brabetra.JTP.Proof.ProofColor {
    public class ColorDataFileProc : IProofColorProc {
        #region IProofColorProc 成员

        public int Process(IWorkItem item, ProofColorHold hold, ref ProcessedFileInfo itemparam) {
            var file = itemparam.SrcPath;
            // The extension test ignores case because the path is lowered first.
            if (file.ToLower().EndsWith(".mcf")) {
                hold.Host.Signal.Raise(new ProofColorProductArgs() {
                    Work = item,
                    Product = DivideHelper.FindOrigin<IDocItem>(item),
                    Result = ItemStatus.Normal
                });
                return 0;
            }

            var info = itemparam;
            var result = hold.ProofC.ComFace.Process8( ref info );
            if ( result == 0 ) {
                var page = new TiffPage();
                var dotFileHandler = ServiceHubExtension.Find<IDotFileHandler>( ExtPoint.Services );
                // Plate names are built from the destination path without its extension: a
                // destination of out/page1.tif gives out/page1_C.tif, out/page1_M.tif,
                // out/page1_Y.tif and out/page1_K.tif.
                var name = Path.GetFileNameWithoutExtension( itemparam.DstImg );
                page.SourceFile = name;
                var oldname = Path.Combine(Path.GetDirectoryName(itemparam.DstImg), name);
                // Only the cyan plate is opened. Its bit depth, size and resolution become the
                // page property for all four plates.
                var cfile = dotFileHandler.AssertOpen( String.Format( "{0}_C.tif", oldname ),
                                                       hold.COMHost );
                var dotInfo = cfile.DotInfo();
                page.Property = new ImageProperty { BitPC = ( int )dotInfo.BitPC,
                                                    Width = ( int )dotInfo.Width,
                                                    Height = ( int )dotInfo.Height,
                                                    ResX = dotInfo.fResX,
                                                    ResY = dotInfo.fResY
                };
                var plates = new[] { "Cyan", "Magenta", "Yellow", "Black" };
                var postfix = new[] { "_C", "_M", "_Y", "_K" };
                for( int i = 0; i < plates.Length; ++i ) {
                    page.AddPlate( PlateFile.New( plates[i], 
                                                  string.Format( "{0}{1}.tif", oldname, postfix[i] ) ) );
                }
                var product = ProductItemAct.Activate( page );
                hold.Host.Signal.Raise( new ProofColorProductArgs() {
                    Work = item,
                    Product = product,
                    Result = ItemStatus.Normal
                } );
            }
            return result;
        }

        #endregion
    }
}
