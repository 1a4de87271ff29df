using System.Windows.Forms;
using System.Drawing;

namespace Elrora.Shared
{
    public partial class UpdateForm : Form
    {
        private partial class ImageDownloader
        {
            /// <summary>
            /// This is used to load the background image in a background thread so the
            /// update form displays instantly.
            /// </summary>
            public void Async()
            {
                // Any failure, whether in the download or in decoding the bytes, falls through to
                // the catch and shows the built-in failed picture instead.
                try
                {
                    System.Net.WebClient wc = new System.Net.WebClient();
                    byte[] bytes = wc.DownloadData(Url);

                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes))
                    {
                        Pb.Invoke((MethodInvoker)delegate
                        {
                            // Dispose the previous picture before replacing it so its handle is not
                            // left open.
                            if (Pb.Image != null)
                            {
                                Pb.Image.Dispose();
                            }
                            Pb.Image = Image.FromStream(ms);

                            // Keep the downloaded image with the update information
                            Update.DownloadedImage = Pb.Image;

                            // The downloaded picture is drawn at its own size from the top-left
                            // corner.
                            Pb.SizeMode = PictureBoxSizeMode.Normal;
                        });
                    }
                }
                catch
                {
                    // The form, and the picture box with it, may have closed before the download
                    // ended.
                    if (!Pb.IsHandleCreated)
                        return;
                    Pb.Invoke((MethodInvoker)delegate
                    {
                        if (Pb.Image != null)
                        {
                            Pb.Image.Dispose();
                        }

                        Pb.Image = Image.FromStream(new System.IO.MemoryStream(Images.failed_png));
                        // The failed picture is shown centred.
                        Pb.SizeMode = PictureBoxSizeMode.CenterImage;
                    });
                }
            }
        }

        private partial class Images
        {
        }
    }
}
