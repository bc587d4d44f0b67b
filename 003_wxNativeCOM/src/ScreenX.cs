/*
 * Captures the screen through ProcessX as raw bytes, unpacks them into an opaque WriteableBitmap,
 * and can encode that bitmap as JPEG or save it to the media library. Data flows from
 * GetBytesOfCaptureScreen to GetCapturedWritableBitmap to GetCapturedStream. SaveScreenToPictures
 * sits on top and runs the chain on the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace wxNativeCOM
{
    public class ScreenX
    {
        public static WriteableBitmap GetCapturedWritableBitmap(int width = 480, int height = 800)
        {
            try
            {
                var bitmap = new WriteableBitmap(width, height);
                var bufferBytes = ScreenX.GetBytesOfCaptureScreen();
                int x = 0;
                // Each pixel uses three bytes, so the buffer must hold at least width*height*3
                // bytes (1,152,000 at the 480x800 default) or indexing throws.
                for (int i = 0; i < width * height; i++)
                {
                    // The three bytes fill the low, middle and high channels, and alpha is forced
                    // opaque: 0x10, 0x20, 0x30 becomes 0xFF302010.
                    int z = bufferBytes[x++];
                    z |= bufferBytes[x++] << 8;
                    z |= bufferBytes[x++] << 16;
                    z |= 0xFF << 24;
                    bitmap.Pixels[i] = z;
        		}
        			
        		return bitmap;
        	}
        	catch (Exception ex)
        	{
        	    throw ex;
        	}
        }
        
        public static System.IO.Stream GetCapturedStream(int width = 480, int height = 800, int quality = 100)
        {
            try
            {
                var buffer = new System.IO.MemoryStream();
                var bitmap = ScreenX.GetCapturedWritableBitmap(width, height);
                // Writing leaves the stream positioned at its end, so readers must seek back to
                // zero first.
                bitmap.SaveJpeg(buffer, width, height, 0, quality);
                return buffer;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        public static void SaveScreenToPictures(int width = 480, int height = 800, int quality = 100)
        {
            // Work is queued to the UI dispatcher, so this returns before saving, and failures
            // appear in a message box instead of being thrown.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
        		try
        		{
        		    var bitmap = ScreenX.GetCapturedWritableBitmap(width, height); 
        		    using(System.IO.Stream fileStream = ScreenX.GetCapturedStream(width, height, quality))
        		    {
        		        fileStream.Seek(0, System.IO.SeekOrigin.Begin);
        		        // The name carries a 12-hour timestamp with an AM/PM marker.
        		        var fileName = string.Format("SC_{0}", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss:ffff tt")); 
        		        var mediaLibrary = new Microsoft.Xna.Framework.Media.MediaLibrary();
        		        mediaLibrary.SavePicture(fileName, fileStream);
        			}
    			}
    			catch (Exception ex)
    			{
        		    MessageBox.Show(ex.Message);
    			}
            });
        }

        public static byte[] GetBytesOfCaptureScreen()
        {
            try
            {            
                byte[] bytesOfScreen = null;
                IntPtr hBitmap;
                int lenBitsOfScreen;
                IntPtr bitmapAddress;
                ProcessX.CaptureScreen(out hBitmap, out lenBitsOfScreen, out bitmapAddress);
                try
                {
                    // lenBitsOfScreen sizes the array, so exactly that many bytes are copied from
                    // bitmapAddress.
                    bytesOfScreen = new byte[lenBitsOfScreen];
                    MarshalEx.Copy(bitmapAddress, bytesOfScreen, 0, lenBitsOfScreen);
                }
                finally
                {
                    // The finally block releases the capture handle even when allocation or
                    // copying fails, and it skips a zero handle.
                    if (hBitmap != IntPtr.Zero)
                    {
                        ProcessX.DeleteObject(hBitmap);
                    }
                }
                return bytesOfScreen;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
