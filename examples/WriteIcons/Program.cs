using System;
using System.Drawing;
using System.Drawing.Imaging;
using Taltanix.Windows.Controls.Tools;

// Writes the 16x16 and 32x32 icons of each name on the command line as PNG files.
class Program
{
    static void Main(string[] args)
    {
        foreach (string name in args)
        {
            Write(IconTools.GetPixel1616Icon(name), name + ".16x16.png");
            Write(IconTools.GetPixel3232Icon(name), name + ".32x32.png");
        }
    }

    static void Write(Icon icon, string file)
    {
        using (Bitmap bitmap = icon.ToBitmap()) bitmap.Save(file, ImageFormat.Png);
        Console.WriteLine("wrote " + file);
    }
}
