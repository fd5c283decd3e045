/*
 * WPF Button that merely stores an image path, null until set; nothing here displays it.
 */
using System.Windows.Controls;

namespace NordeRia
{
    public class ImageButton : Button
    {
        private string m_imagepath = null;
        public string ImgPath
        {
            get { return m_imagepath; }
            set { m_imagepath = value; }
        }
    }
}
