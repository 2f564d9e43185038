/*
 * Checks the IconTools icon lookups with xUnit facts: icon sizes, caching per key, and the
 * reserved keys seeded into the 16x16 and 32x32 dictionaries. Icons are compared only by their
 * top-left pixel colour. Shell icons are expected to vary with extension, file versus folder, and
 * the boolean flags, but not with letter case or size.
 */
using System.Drawing;
using Taltanix.Windows.Controls.Tools;
using Xunit;

namespace Taltanix.Windows.Controls.Tests
{
    public class IconToolsTests
    {
        /// <summary>
        /// The using block disposes the bitmap after reading pixel (0,0).
        /// </summary>
        static Color Colour(Icon icon)
        {
            using (Bitmap bitmap = icon.ToBitmap()) return bitmap.GetPixel(0, 0);
        }

        [Fact]
        public void CachesGiveOneIconPerKeyAtTheirSize()
        {
            Icon small = IconTools.GetPixel1616Icon("report.txt");
            Icon large = IconTools.GetPixel3232Icon("report.txt");
            Assert.Equal(new Size(16, 16), small.Size);
            Assert.Equal(new Size(32, 32), large.Size);
            // Same checks reference identity, so a repeat request for a key must return the cached
            // Icon object itself.
            Assert.Same(small, IconTools.GetPixel1616Icon("report.txt"));
            Assert.Same(large, IconTools.GetPixel3232Icon("report.txt"));
        }

        [Fact]
        public void ReservedKeysServeTheSeededFolderIcons()
        {
            foreach (string key in new[] { "__OpenFolder", "__Folder", "__Disk" })
            {
                // Each reserved key must return the exact object stored in the public dictionary.
                Assert.Same(IconTools.Pixel1616Icons[key], IconTools.GetPixel1616Icon(key));
                Assert.Same(IconTools.Pixel3232Icons[key], IconTools.GetPixel3232Icon(key));
            }
            // A plain folder icon must match the seeded "__Folder" entry; with the last flag true
            // it matches "__OpenFolder".
            Assert.Equal(Colour(IconTools.GetFolderIcon("c:\\windows", IconTools.IconSize.Pixel1616, false, false)),
                Colour(IconTools.GetPixel1616Icon("__Folder")));
            Assert.Equal(Colour(IconTools.GetFolderIcon("c:\\windows", IconTools.IconSize.Pixel3232, false, true)),
                Colour(IconTools.GetPixel3232Icon("__OpenFolder")));
        }

        [Fact]
        public void ShellIconsFollowExtensionKindStateAndOverlay()
        {
            Color txt = Colour(IconTools.GetFileIcon("a.txt", IconTools.IconSize.Pixel1616, false));
            // Differs from "a.txt" only in name, letter case and size, yet must give the same
            // colour.
            Assert.Equal(txt, Colour(IconTools.GetFileIcon("b.TXT", IconTools.IconSize.Pixel3232, false)));
            Assert.NotEqual(txt, Colour(IconTools.GetFileIcon("a.jpg", IconTools.IconSize.Pixel1616, false)));
            Assert.NotEqual(txt, Colour(IconTools.GetFileIcon("a.txt", IconTools.IconSize.Pixel1616, true)));
            Assert.NotEqual(txt, Colour(IconTools.GetFolderIcon("a.txt", IconTools.IconSize.Pixel1616, false, false)));

            Color folder = Colour(IconTools.GetFolderIcon("docs", IconTools.IconSize.Pixel1616, false, false));
            // Changing either boolean flag on the same folder must change the colour.
            Assert.NotEqual(folder, Colour(IconTools.GetFolderIcon("docs", IconTools.IconSize.Pixel1616, false, true)));
            Assert.NotEqual(folder, Colour(IconTools.GetFolderIcon("docs", IconTools.IconSize.Pixel1616, true, false)));
        }
    }
}
