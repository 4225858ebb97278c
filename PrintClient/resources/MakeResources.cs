// Makes the forms' embedded .resources (the first commit has no .resx; Mono's ComponentResourceManager
// throws without them and ImageList.SetKeyName throws on fewer images than the designer names).
// Build and run under Mono from this folder:
//   mcs -r:System.Windows.Forms -r:System.Drawing MakeResources.cs && mono MakeResources.exe
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;

internal static class MakeResources
{
    private static void Main()
    {
        using (ResourceWriter writer = new ResourceWriter("MivaTix.Print.Forms.CustomPreviewFrm.resources"))
        {
            writer.AddResource("ToolBarImages.ImageStream", ImageStream(Color.SteelBlue, Color.SeaGreen));
            writer.AddResource("report.ReportResourceString", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Report ScriptLanguage=\"CSharp\"><Dictionary/><ReportPage Name=\"MainPage\"/></Report>");
        }
        using (ResourceWriter writer = new ResourceWriter("FenneTec.PrintMessageForm.resources"))
        {
            writer.AddResource("imageList1.ImageStream", ImageStream(Color.SteelBlue, Color.Firebrick, Color.Gold, Color.SeaGreen));
        }
        using (ResourceWriter writer = new ResourceWriter("FenneTec.MsgBoxEx.resources"))
        {
            writer.AddResource("pictureBox1.Image", Square(Color.Goldenrod, 48));
        }
        using (ResourceWriter writer = new ResourceWriter("MivaTix.Print.Forms.Properties.Resources.resources"))
        {
            writer.AddResource("check_checked_hover", Square(Color.SeaGreen, 16));
            writer.AddResource("btnPreview", Square(Color.SteelBlue, 16));
        }
    }

    private static Bitmap Square(Color color, int size)
    {
        Bitmap bitmap = new Bitmap(size, size);
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            g.Clear(color);
        }
        return bitmap;
    }

    /// <summary>
    /// An ImageListStreamer of 16x16 images: Mono writes one once its images, size and back colour are set
    /// </summary>
    private static ImageListStreamer ImageStream(params Color[] colors)
    {
        ImageListStreamer streamer = (ImageListStreamer)FormatterServices.GetUninitializedObject(typeof(ImageListStreamer));
        Image[] images = Array.ConvertAll(colors, c => (Image)Square(c, 16));
        Set(streamer, "images", images);
        Set(streamer, "image_size", new Size(16, 16));
        Set(streamer, "back_color", Color.Transparent);
        return streamer;
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
