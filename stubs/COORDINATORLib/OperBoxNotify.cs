// Part of the stand-in for the native coordinator (Coordinator.cs): an operation of a proof or print
// JTP (027) reports the output box of each sheet (ISurfaceBoxNotify, ISurfaceBoxNotify4Print), in
// points; the native server clamps it in place to what its licence allows. The stand-in grants no
// larger box: it leaves the box as it is and writes it to the console.
using System;
using Beldevo.Brabetra.JTP.Print.Rip;
using Beldevo.Brabetra.JTP.Proof.Rip;

namespace COORDINATORLib
{
    internal partial class OperClass : ISurfaceBoxNotify, ISurfaceBoxNotify4Print
    {
        private void Box(string kind, float[] bbox)
        {
            Console.WriteLine("BBox proc {0} {1}: {2}", _procID, kind, string.Join(" ", bbox));
        }

        void ISurfaceBoxNotify.ReportBBox(float[] bbox)
        {
            Box("RDTProof", bbox);
        }

        void ISurfaceBoxNotify.ReportBBox2(float[] bbox)
        {
            Box("RIPProof", bbox);
        }

        void ISurfaceBoxNotify4Print.ReportBBox(float[] bbox)
        {
            Box("GrayPrint", bbox);
        }

        void ISurfaceBoxNotify4Print.ReportBBox4Color(float[] bbox)
        {
            Box("ColorPrint", bbox);
        }
    }
}
