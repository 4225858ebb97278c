/*
 * Holds four page margins as floats behind plain get/set properties. There is no validation and no
 * unit conversion, and every margin stays 0 until it is set.
 */
namespace MivaTix.Print.Forms.Class
{
    public class FXConfig
    {
        /// <summary>
        /// The properties store any value they are given, negative or zero included, and return it
        /// unchanged.
        /// </summary>
        private float m_margin_Left;
        private float m_margin_Top;
        private float m_margin_Right;
        private float m_margin_Bottom;

        public float Margin_Left
        {
            get { return m_margin_Left; }
            set { m_margin_Left = value; }
        }

        public float Margin_Top
        {
            get { return m_margin_Top; }
            set { m_margin_Top = value; }
        }

        public float Margin_Right
        {
            get { return m_margin_Right; }
            set { m_margin_Right = value; }
        }

        public float Margin_Bottom
        {
            get { return m_margin_Bottom; }
            set { m_margin_Bottom = value; }
        }
    }
}
