// Stand-in for OpenCVForUnity's DisposableObject, Mat, MatOfFloat, MatOfRect and MatOfDouble: the
// Java-style members the sign check calls, each handing the work on to an OpenCvSharp Mat.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cv = OpenCvSharp;

namespace OpenCVForUnity
{
    public abstract class DisposableObject : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            Release();
        }

        protected abstract void Release();
    }

    public class Mat : DisposableObject
    {
        internal Cv.Mat M;

        public Mat() : this(new Cv.Mat())
        {
        }

        public Mat(int rows, int cols, int type) : this(new Cv.Mat(rows, cols, type))
        {
        }

        public Mat(int rows, int cols, int type, Scalar s) : this(new Cv.Mat(rows, cols, type, s.ToCv()))
        {
        }

        /// <summary>A view: it shares the pixels of m.</summary>
        public Mat(Mat m, Rect roi) : this(new Cv.Mat(m.M, roi.ToCv()))
        {
        }

        internal Mat(Cv.Mat m)
        {
            M = m;
        }

        protected override void Release()
        {
            M.Dispose();
        }

        public int rows() => M.Rows;
        public int cols() => M.Cols;
        public int height() => M.Rows;
        public int width() => M.Cols;
        public long total() => M.Total();
        public Mat clone() => new Mat(M.Clone());
        public Mat colRange(int startcol, int endcol) => new Mat(M.ColRange(startcol, endcol));
        public Mat rowRange(int startrow, int endrow) => new Mat(M.RowRange(startrow, endrow));

        public void copyTo(Mat m)
        {
            M.CopyTo(m.M);
        }

        /// <summary>The channel values of one element, or null outside the Mat.</summary>
        public double[] get(int row, int col)
        {
            if (row < 0 || col < 0 || row >= M.Rows || col >= M.Cols)
            {
                return null;
            }

            var p = M.Ptr(row, col);
            var depth = M.Depth();
            var result = new double[M.Channels()];
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = depth switch
                {
                    Cv.MatType.CV_8U => Marshal.ReadByte(p, i),
                    Cv.MatType.CV_8S => (sbyte)Marshal.ReadByte(p, i),
                    Cv.MatType.CV_16U => (ushort)Marshal.ReadInt16(p, 2 * i),
                    Cv.MatType.CV_16S => Marshal.ReadInt16(p, 2 * i),
                    Cv.MatType.CV_32S => Marshal.ReadInt32(p, 4 * i),
                    Cv.MatType.CV_32F => BitConverter.Int32BitsToSingle(Marshal.ReadInt32(p, 4 * i)),
                    _ => BitConverter.Int64BitsToDouble(Marshal.ReadInt64(p, 8 * i))
                };
            }

            return result;
        }

        /// <summary>Writes bytes from (row, col) on, row after row; returns how many were written.</summary>
        public int put(int row, int col, params byte[] data)
        {
            // Raw bytes are written at any depth, with no check of the length against the channel
            // count. OpenCV's Java put rejects byte data unless the Mat is 8-bit and the length is
            // a multiple of its channels.
            var elem = (int)M.ElemSize();
            var rows = M.Rows;
            var cols = M.Cols;
            var written = 0;
            for (var r = row; r < rows && written < data.Length; r++, col = 0)
            {
                var count = Math.Min((cols - col) * elem, data.Length - written);
                Marshal.Copy(data, written, M.Ptr(r, col), count);
                written += count;
            }

            return written;
        }

        // Each operator is one saturating OpenCV call, so `0.6 * (a + b)` saturates after the sum.
        public static Mat operator *(double s, Mat a)
        {
            var dst = new Cv.Mat();
            Cv.Cv2.Multiply(a.M, Cv.Scalar.All(s), dst);
            return new Mat(dst);
        }

        public static Mat operator +(Mat a, Mat b)
        {
            var dst = new Cv.Mat();
            Cv.Cv2.Add(a.M, b.M, dst);
            return new Mat(dst);
        }

        public static Mat operator -(Mat a, Mat b)
        {
            var dst = new Cv.Mat();
            Cv.Cv2.Subtract(a.M, b.M, dst);
            return new Mat(dst);
        }
    }

    public class MatOfFloat : Mat
    {
        public void fromArray(params float[] a)
        {
            M.Dispose();
            M = Cv.Mat.FromArray(a);
        }
    }

    public class MatOfDouble : Mat
    {
        internal void FromArray(double[] a)
        {
            M.Dispose();
            M = a.Length == 0 ? new Cv.Mat() : Cv.Mat.FromArray(a);
        }

        public List<double> toList()
        {
            M.GetArray(out double[] a);
            return a.ToList();
        }
    }

    public class MatOfRect : Mat
    {
        internal void FromArray(Cv.Rect[] a)
        {
            M.Dispose();
            M = a.Length == 0 ? new Cv.Mat() : Cv.Mat.FromArray(a);
        }

        public List<Rect> toList()
        {
            if (M.Total() == 0)
            {
                return new List<Rect>();
            }

            M.GetArray(out Cv.Rect[] a);
            return a.Select(r => new Rect(r.X, r.Y, r.Width, r.Height)).ToList();
        }
    }
}
