/*
 * Computes an in-place radix-2 fast Fourier transform of a complex signal held as separate real
 * (x) and imaginary (y) arrays, plus Hann window helpers. The constructor fixes the length n and
 * log2 count m, and precomputes the n/2 twiddle factors that Transform reads in every butterfly
 * stage. Transform first permutes both arrays into bit-reversed order, then runs m butterfly
 * stages, leaving an unscaled spectrum.
 */
using System;

namespace PeldaRia.Maths.SignalProcessing
{
	public class FourierTransform
    {
        private readonly int n;
        private readonly int m;
        private readonly double[] cos;
        private readonly double[] sin;

        public FourierTransform(int n)
        {
            if (!VTMath.IsPowerOf2(n))
                throw new ArgumentException("FFT length must be a power of 2", "n");
            this.n = n;
            this.m = VTMath.Log2Int(n);

            cos = new double[n / 2];
            sin = new double[n / 2];
            for (int i = 0; i < n / 2; i++)
            {
                // The negative angle gives forward twiddles e^(-2πi·i/n); for n=8 and i=2 the
                // angle is -π/2, so cos is 0 and sin is -1.
                var arg = -2 * Math.PI * i / n;
                cos[i] = Math.Cos(arg);
                sin[i] = Math.Sin(arg);
            }
        }

        public void Transform(double[] x, double[] y)
        {
            int i, j, l, i1, l1, l2;
            double c1, c2, tx, ty, t1, t2;

            /* Do the bit reversal */
            l2 = n >> 1;
            j = 0;
            // Indices 0 and n-1 reverse to themselves, so the loop skips them; for n=8, i=1 pairs
            // with j=4.
            for (i = 1; i < n - 1; i++)
            {
                /* clear the leading set bits of j */
                for (l2 = n >> 1; j >= l2; j -= l2, l2 >>= 1) ;
                j += l2;

                // Swapping only when i<j exchanges each pair once, since a second swap would undo
                // the first.
                if (i < j)
                {
                    tx = x[i];
                    x[i] = x[j];
                    x[j] = tx;
                    ty = y[i];
                    y[i] = y[j];
                    y[j] = ty;
                }
            }

            /* Compute the FFT */
            l2 = 1;
            for (l = 0; l < m; l++)
            {
                l1 = l2;
                l2 += l2;
                i1 = 0;
                for (j = 0; j < l1; j++)
                {
                    c1 = cos[i1];
                    c2 = sin[i1];
                    // Stage l uses every 2^(m-l-1)-th twiddle; for n=8, stage 0 steps by 4 and the
                    // last stage steps by 1.
                    i1 += 1 << (m - l - 1);
                    for (i = j; i < n; i += l2)
                    {
                        t1 = c1 * x[i + l1] - c2 * y[i + l1];
                        t2 = c2 * x[i + l1] + c1 * y[i + l1];
                        x[i + l1] = x[i] - t1;
                        y[i + l1] = y[i] - t2;
                        x[i] += t1;
                        y[i] += t2;
                    }
                }
            }
        }

        /// <summary>
        /// Generate (Hanning) window function with specified length.
        /// </summary>
        public static void GenerateHannWindow(int n, double[] window)
        {
            for (int i = 0; i < n; i++)
            {
                window[i] = HannWindow(i, n);
            }
        }

        /// <summary>
        /// Generate (Hanning) window function with specified length.
        /// </summary>
        public static double HannWindow(int i, int n)
        {
            // Dividing by n-1 rather than n makes both i=0 and i=n-1 yield 0.
            return 0.5 * (1.0 - Math.Cos(2 * Math.PI * i / (n - 1)));
        }
    }
}
