/*
 * Pairs a display title with a bitmap and a flag telling whether the image came from a file.
 * LoadImageData builds one from a path, titled by the file name without its extension, and returns
 * null when loading fails.
 */
using System;
using System.Drawing;
using System.IO;
using Ragnarok;

namespace WhaleWatcher.Model
{
    /// <summary>
    /// 選択できる画像一つです。
    /// </summary>
    public sealed class ImageData
    {
        public ImageData(string title, Bitmap bitmap, bool isFile)
        {
            Title = title;
            Bitmap = bitmap;
            IsFile = isFile;
        }

        /// <summary>
        /// 画像ファイルを読み込みます。読めなければnullです。
        /// </summary>
        public static ImageData LoadImageData(string path)
        {
            try
            {
                // The loaded image is drawn into a new Bitmap so the file image can be disposed at
                // the end of the using block; that releases the file, which Image.FromFile keeps
                // open while the image lives.
                using (var image = Image.FromFile(path))
                {
                    return new ImageData(Path.GetFileNameWithoutExtension(path), new Bitmap(image), true);
                }
            }
            catch (Exception ex)
            {
                // ThrowIfFatal is called before logging; any exception that gets past it is logged
                // with the path and turned into a null result.
                Util.ThrowIfFatal(ex);
                Log.ErrorException(ex, "{0}: 画像の読み込みに失敗しました。", path);
                return null;
            }
        }

        public string Title { get; private set; }
        public Bitmap Bitmap { get; private set; }

        /// <summary>
        /// ファイルから読み込んだ画像かどうかです。
        /// </summary>
        public bool IsFile { get; private set; }

        /// <summary>
        /// ToString returns the title, so a list that shows this object shows its title.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}
