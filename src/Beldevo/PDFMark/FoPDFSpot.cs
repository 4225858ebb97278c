/*
 * Writes a PDF Separation colour space for one spot colour, using two objects. The first is a type
 * 0 sampled function that maps the tint to four DeviceCMYK components. The second is the
 * [/Separation /name /DeviceCMYK ref] array that refers to it. Init must supply the writer before
 * WriteSpot, which returns the separation's object id. The one-argument constructor defaults to
 * pure black (K = 1). The name "All" gets a 256-entry ramp instead of a single sample.
 */
using System;
using System.Text;

namespace Beldevo.PDFMark
{
    class CPDFSpot
    {
        string _spot;
        float _fC;
        float _fM;
        float _fY;
        float _fK;

        IWritePDF _w;
        public CPDFSpot(string spot):this(spot,0.0f, 0.0f, 0.0f, 1.0f)
        {
        }
        public CPDFSpot(string spot,float C,float M,float Y,float K)
        {
            _spot = spot;
            _fC = C;
            _fM = M;
            _fY = Y;
            _fK = K;
        }
        public void Init(IWritePDF w)
        {
            _w = w;
        }
        /// <summary>
        /// The function object is written first because the separation array needs its id in the
        /// reference.
        /// </summary>
        public int WriteSpot()//返回一个 Obj ID
        {
            int obj_function=WriteFunctionobj();
            int obj_seperation=WriteSpotObj(obj_function);
            return obj_seperation;
        }
        int WriteFunctionobj()
        {
            int id=_w.BeginObj();
            StringBuilder sb=new StringBuilder ();
            sb.AppendLine("<</FunctionType 0");
            sb.AppendLine("/Domain [0 1]");
            sb.AppendLine("/Range [0 1 0 1 0 1 0 1]");
            sb.AppendLine("/BitsPerSample 8");
            // Length matches the byte count written below: 1024 bytes for "All" (256 samples × 4
            // components) and 4 bytes for a single sample.
            if (_spot.Equals("All"))
            {
                sb.AppendLine("/Size [255]");
                sb.AppendLine("/Length 1024");
            }
            else
            {
                sb.AppendLine("/Size [1]");
                sb.AppendLine("/Length 4");
            }
            sb.AppendLine(">>");
            sb.Append("stream\n");
            _w.WriteContent(sb.ToString());
            byte[] buf;
            if (_spot.Equals("All"))
            {
                buf = new byte[1024];
                // For "All", every component of sample i equals i, so all four inks rise together
                // from 0 to 255.
                for (int i = 0; i < 256; i++)
                {
                    buf[i * 4] = (byte)i;
                    buf[i * 4 + 1] = (byte)i;
                    buf[i * 4 + 2] = (byte)i;
                    buf[i * 4 + 3] = (byte)i;
                }
                _w.WriteContent(buf);
            }
            else
            {
                buf = new byte[4];
                // Each component in 0..1 is scaled to a byte and truncated. For example, C = 0.5
                // gives 127, and K = 1 gives 255.
                buf[0] = (byte)(_fC*255);
                buf[1] = (byte)(_fM*255);
                buf[2] = (byte)(_fY * 255);
                buf[3] = (byte)(_fK * 255);
                _w.WriteContent (buf);
            }
            _w.WriteContent("\r\nendstream\r\n");
            _w.EndObj();
            return id;
        }
        int WriteSpotObj(int obj_function)
        {
            string refferrenceFunction = string.Format("{0} 0 R", obj_function);
            // The separation asks for the object id right after the function's id.
            int id = _w.BeginObj(obj_function + 1);
            StringBuilder sb=new StringBuilder ();
            sb.Append("[/Separation /");
            // The spot name goes through GlobalFunction.MakePDFNameObjectValid before being
            // written as a PDF name after the slash.
            string tmp=GlobalFunction.MakePDFNameObjectValid (_spot);
            sb.AppendLine(tmp);
            sb.Append ("/DeviceCMYK ");
            sb.AppendLine(refferrenceFunction);
            sb.AppendLine("]");
            _w.WriteContent(sb.ToString ());
            _w.EndObj();
            return id;
        }
    }
}
