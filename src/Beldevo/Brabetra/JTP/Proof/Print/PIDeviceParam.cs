/*
 * Fills the IJP print parameter set from the job's DeviceParam and JTP settings. At host start,
 * two filters are added to the chain. Filter installs a DeviceSelector in Init0; the selector
 * chooses the output device by name and creates its parameter set. Filter's Init then copies
 * colour, resolution, paper, centring and job settings into the parameter set, works out the page
 * width and the output flag, and looks up the printer name once per IJP instance. Filter2 converts
 * the blank margins into pixels. Both filters write their values before calling base.Init.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using Beldevo.Interop;
using Beldevo.Color.IJP;
using Beldevo.Color;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.Proof.Rip;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print {
    [Serializable]
    public class PIDeviceParam : IPlugin, IPluginInit {
        #region IPluginInit 成员

        public void Initiate( IProcessHost host ) {
            host.Starting += ( o, a ) => {
                FilterChain.Chain( PluginHelper.Filters( host ), new Filter() );
                FilterChain.Chain( PluginHelper.Filters( host ), new Filter2() );
            };
        }

        public void Shutdown( IProcessHost host ) {
        }

        #endregion

        #region IPlugin 成员

        public void Install( IPlugSite site ) {
            site.RegisterActSink( this );
        }

        public void Uninstall( IPlugSite site ) {
        }

        #endregion

        private class DeviceSelector : IDeviceSelector {
            #region IDeviceSelector 成员

            /// <summary>
            /// Gets the device name for the JTP ID from the CLR host service, scans the device IDs
            /// of every driver, and takes the first whose name matches without regard to case.
            /// First throws if no device matches. The chosen ID is stored in the context before the
            /// parameter set is created for it.
            /// </summary>
            public IParamAccess Select( Beldevo.Workflow.Process.IJP.IJPHold hold,
                                       IWorkItem item, ContextDict ctx ) {
                var dict = item.StepDict();
                OperItem oper = dict.Find<OperItem>();

                IClrHost clrHost = hold.CLRHost;
                var name = clrHost.HostSvc<string>( "GetDeviceParam", oper.JtpID,
                                                   "DeviceName" );
                var proofer = hold.IJP.ComFace;
                var deviceID = proofer.DriverIDs().SelectMany( drvID =>
                    proofer.DeviceIDs( drvID ) ).First( devID => {
                        var devName = proofer.DeviceName( devID );
                        return string.Compare( devName, name, true ) == 0;
                    } );
                ctx.SetDeviceID( deviceID );
                return hold.IJP.ComFace.CreateParamSet( deviceID );
            }

            #endregion
        }

        private class Filter : IJPFilter {
            /// <summary>
            /// Caches printer names per IJP instance for the lifetime of this filter. Access is
            /// serialised by locking the dictionary itself.
            /// </summary>
            private Dictionary<IProofIJP, string> _printerMap = new Dictionary<IProofIJP, string>( 2 );

            #region IJPFilter 成员

            public override int Ordinal {
                get { return 17; }
            }

            public override void Init0( IWorkItem item, ContextDict ctx ) {
                // Init0 installs the selector in the context before base.Init0 runs.
                ctx[ typeof( IDeviceSelector ) ] = new DeviceSelector();
                base.Init0( item, ctx );
            }

            public override void Init( IWorkItem item, ContextDict ctx, ref PrintItem param ) {
                var dict = item.StepDict();
                DeviceParam deviceParam = dict.Find<DeviceParam>();
                OperItem oper = dict.Find<OperItem>();
                ProofLimitSize limitSize = dict.Find<ProofLimitSize>();

                param.param.SetString( ParamIndex.ColoePackPath, deviceParam.ColorPackPath );
                param.param.SetInt32( ParamIndex.PRF_CoatedProof, deviceParam.CoatedProof );
                param.param.SetFloatPair( ParamIndex.ResolutionInX, deviceParam.ResInfo[ 0 ],
                     deviceParam.ResInfo[ 1 ] );
                param.param.SetInt32( ParamIndex.PaperSize, deviceParam.nPaperSizeIndex );
                param.param.SetInt32( ParamIndex.ColorMode, ( int )deviceParam.ColorModeinfo );

                param.param.SetInt32( ParamIndex.RenderIntent, deviceParam.RenderIntent );
                // Only render intent 3 also sends the white point offsets; every other intent
                // leaves that parameter unset.
                if ( deviceParam.RenderIntent == 0x3 ) {
                    param.param.SetFloatList( ParamIndex.WhitePoint, deviceParam.fWhitePointOffset );
                }
                param.param.SetInt32( ParamIndex.RetainBlack, deviceParam.RetainBlack );

                if( deviceParam.ColorToneCurve != null ) {
                    param.param.SetString( ParamIndex.ColorToneCurve, deviceParam.ColorToneCurve );
                }
                param.param.SetInt32( ParamIndex.BlueProof, deviceParam.BlueProof );

                // True only for RDT proofs whose source file extension is not ".mcf", compared in
                // lower case. This decides both the page-size flag and whether the width may be
                // limited below.
                var leve = limitSize.Type() == LimitType.RDTProof &&
                            Path.GetExtension( ctx.GetSrcPath( ) ).ToLower( ).CompareTo(
                                ".mcf" ) != 0;
                if( leve ) {
                    param.param.SetInt32( ParamIndex.InDicatePageSize, 1 );
                }
                else {
                    param.param.SetInt32( ParamIndex.InDicatePageSize, 0 );
                }

                int nDisableOutPaper = deviceParam.DisableOutPaper ? 1 : 0;
                var width = deviceParam.MeidaInfo[ 0 ];
                var height = deviceParam.MeidaInfo[ 1 ];
                if( deviceParam.DisableOutPaper ) {
                    // The width is only recomputed when output paper is disabled, this is an RDT
                    // non-mcf proof, and the job is not combined.
                    if( leve && !deviceParam.bCombine ) {
                        // The box is [x0, y0, x1, y1] in points. The right edge is the image width
                        // converted from pixels at the X resolution, so 7200 pixels at 720 dpi
                        // gives 720 points. The height is the media height converted from
                        // millimetres.
                        var box = new[] {
                            0.0f, 0.0f, param.WidthInPixel * 72f / deviceParam.ResInfo[ 0 ],
                            JDFExtension.MM2Point( deviceParam.MeidaInfo[ 1 ] )
                        };
                        // A negative first blank value narrows the box by that many points; a zero
                        // or positive one has no effect here.
                        if( deviceParam.fBlank[ 0 ] < 0.0f ) {
                            box[ 2 ] += deviceParam.fBlank[ 0 ];
                        }
                        // When the box is wider than the media, the limit-size object may shrink
                        // it. If the result fits inside the media width, that width is used and
                        // the output flag is cleared; otherwise the media width and the original
                        // flag remain.
                        if( JDFExtension.Point2MM( box[ 2 ] ) >
                            deviceParam.MeidaInfo[ 0 ] ) {
                            box = limitSize.LimitSize( oper.Oper, box );
                            if( JDFExtension.Point2MM( box[ 2 ] ) <
                                deviceParam.MeidaInfo[ 0 ] ) {
                                nDisableOutPaper = 0;
                                width = JDFExtension.Point2MM( box[ 2 ] );
                            }
                        }
                    }
                }
                param.param.SetFloatPair( ParamIndex.PageSize, width, height );
                param.param.SetInt32( ParamIndex.DisableOutPut, nDisableOutPaper );

                if ( deviceParam.bCombine ) {
                    param.param.SetInt32( ParamIndex.CombineReader, 1 );
                }
                else {
                    param.param.SetInt32( ParamIndex.CombineReader, 0 );
                }
                // The printer name is cached per IJP instance, so it is reported at level 1 on
                // every Init even when no host lookup happens.
                var device = FindPrinter( ctx.Find<IJPHold>( ), oper.JtpID );
                param.param.SetString( ParamIndex.PrintName, device );
                oper.Report( "Proof", string.Format( Resource.DeviceName, device ), 1 );

                var centerAcross = deviceParam.strCenterAcross;
                // The comparison ignores case. "Horizontal" maps to 1, "Sheet" maps to 2, and any
                // other value, including null, maps to 0.
                if( string.Compare( centerAcross, "Horizontal", true ) == 0 ) {
                    param.param.SetInt32( ParamIndex.CenterAcross, 1 );
                }
                else if( string.Compare( centerAcross, "Sheet", true ) == 0 ) {
                    param.param.SetInt32( ParamIndex.CenterAcross, 2 );
                }
                else {
                    param.param.SetInt32( ParamIndex.CenterAcross, 0 );
                }

                param.param.SetInt32( ParamIndex.DeviceGrayToDeviceRGB,
                                      deviceParam.ColorModeinfo == ColorMode.DeviceGray ? 1 : 0 );
                param.param.SetFloatPair(  ParamIndex.SplitGap, deviceParam.fSplitGap[ 0 ],
                                           deviceParam.fSplitGap[ 1 ] );
                //color func
                param.param.SetInt32( ParamIndex.NodeID, oper.NodeID );
                param.param.SetInt32( ParamIndex.JDFJobID, ( int )oper.JobID );
                param.param.SetInt32( ParamIndex.FMScreenType_ScreenMode, deviceParam.FMScreenType_ScreenMode );

                base.Init( item, ctx, ref param );
            }

            #endregion

            /// <summary>
            /// On the first lookup for an IJP instance, the host key is chosen from how many
            /// printers are already cached: the first is "Printer", the second "Printer2", the
            /// third "Printer3". Because the cache is keyed only by the IJP instance, jtpID matters
            /// only on that first lookup.
            /// </summary>
            private string FindPrinter( IJPHold hold, uint jtpID ) {
                var printer = hold.IJP;
                var host = hold.CLRHost;
                string name;
                lock ( _printerMap ) {
                    if( _printerMap.TryGetValue( printer, out name ) ) {
                        return name;
                    }
                    int n = _printerMap.Count + 1;
                    string index = "Printer";
                    if( n > 1 ) {
                        index = index + n;
                    }
                    name = host.HostSvc<string>( "GetDeviceParam", jtpID, index );
                    _printerMap[ printer ] = name;
                }
                return name;
            }
        }

        /// <summary>
        /// Shares Filter's ordinal and only sets the blank margins before base.Init.
        /// </summary>
        private class Filter2 : IJPFilter {
            #region IJPFilter 成员

            public override int Ordinal {
                get { return 17; }
            }

            public override void Init0( IWorkItem item, ContextDict ctx ) {
                base.Init0( item, ctx );
            }

            public override void Init( IWorkItem item, ContextDict ctx, ref PrintItem param ) {
                var dict = item.StepDict();
                DeviceParam deviceParam = dict.Find<DeviceParam>();
                SetMarginParam( deviceParam, ref param );
                base.Init( item, ctx, ref param );
            }

            #endregion

            /// <summary>
            /// With centring set to "None" (case ignored), blank points become pixels as points/72
            /// times dpi plus 0.5, truncated: 10 points at 300 dpi gives 41.67+0.5 = 42. Any other
            /// centring sets both margins to zero.
            /// </summary>
            private void SetMarginParam( DeviceParam device, ref PrintItem param ) {
                var xInpixel = device.ResInfo[ 0 ];
                var yInpixel = device.ResInfo[ 1 ];

                var ctype = device.strCenterAcross;

                if( string.Compare( ctype, "None", true ) == 0 ) {
                    param.BlankXInPixel = ( int )( device.fBlank[ 0 ] / 72 * xInpixel + 0.5f );
                    param.BlankYInPixel = ( int )( device.fBlank[ 1 ] / 72 * yInpixel + 0.5f );
                }
                else {
                    param.BlankXInPixel = 0;
                    param.BlankYInPixel = 0;
                }
            }
        }
    }
}
