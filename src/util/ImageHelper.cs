/*
 * Scales an image to fit a 150-pixel square, keeping its aspect ratio, and centres it on a white
 * square bitmap that the caller receives and must dispose; the working copy of the source is
 * disposed here.
 */
using System.Drawing;

namespace sunlight.util
{
    public class ImageHelper
    {
        public static Bitmap GetThumbnail(Image i)
        {
            int thumbsize = 150;

            Bitmap im = new Bitmap(i);

            int newwidth;
            int newheight;

            if (im.Width > im.Height)
            {
                newwidth = thumbsize;
                // Example: 600 by 300 becomes 150 by 75, drawn at offset 0, 37 after integer
                // division; images smaller than 150 are scaled up the same way.
                newheight = im.Height * thumbsize / im.Width;
            }
            else
            {
                newwidth = im.Width * thumbsize / im.Height;
                newheight = thumbsize;
            }

            Bitmap thumb = new Bitmap(thumbsize, thumbsize);

            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.FillRectangle(Brushes.White, 0, 0, thumbsize, thumbsize);
                g.DrawImage(im, (thumbsize - newwidth) / 2, (thumbsize - newheight) / 2, newwidth, newheight);
            }

            im.Dispose();
            return thumb;
        }
    }
}
