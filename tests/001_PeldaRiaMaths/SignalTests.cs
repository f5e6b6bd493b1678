/*
 * Checks the signal-processing helpers against hand-worked values. The rolling average is checked
 * over a three-value window, the Fourier transform against a directly summed transform of seeded
 * random data, and the Hann window at five points. The constructors are also checked to refuse a
 * window below two and sizes that are not a power of two.
 */
using System;
using PeldaRia.Maths;
using PeldaRia.Maths.SignalProcessing;
using Xunit;

namespace Sydenor.Tests.Maths
{
    public class SignalTests
    {
        [Fact]
        public void RollingMovingAverageAveragesTheLastWindow()
        {
            var average = new RollingMovingAverage(3);
            // An average with nothing pushed has no last value to repeat, so PushLastValue reports
            // false.
            Assert.False(average.PushLastValue());

            average.Push(1);
            average.Push(2);
            // With two of three slots filled, the average is taken over what is held: (1 + 2) / 2
            // = 1.5.
            Assert.Equal(1.5, average.Value, 9);
            average.Push(3);
            average.Push(10);          // 1 leaves the window
            // The window now holds 2, 3 and 10, so the average is 15 / 3 = 5.
            Assert.Equal(5, average.Value, 9);
            Assert.True(average.PushLastValue());   // 2 leaves, 10 again
            // Repeating 10 gives the window 3, 10, 10, so the average is 23 / 3.
            Assert.Equal(23.0 / 3, average.Value, 9);

            average.Pop();             // 3 leaves
            // Pop drops the oldest value, 3, and leaves 10 and 10, which average to 10.
            Assert.Equal(10, average.Value, 9);
            Assert.Equal(new[] { 10.0, 10.0 }, average.Buffer);
        }

        [Fact]
        public void RollingMovingAverageRejectsAWindowBelowTwo()
        {
            Assert.Throws<ArgumentException>(() => new RollingMovingAverage(1));
        }

        [Fact]
        public void FourierTransformMatchesTheDirectSum()
        {
            const int n = 16;
            // The fixed seed makes the data the same on every run.
            var random = new Random(7);
            var re = new double[n];
            var im = new double[n];
            for (int i = 0; i < n; i++)
            {
                re[i] = random.NextDouble() - 0.5;
                im[i] = random.NextDouble() - 0.5;
            }
            var expectedRe = new double[n];
            var expectedIm = new double[n];
            for (int k = 0; k < n; k++)
            {
                for (int i = 0; i < n; i++)
                {
                    // This is the direct sum X[k] = Σ x[i]·e^(−2πi·k·i/n), with the complex
                    // product written out as real and imaginary parts.
                    double angle = -2 * Math.PI * k * i / n;
                    expectedRe[k] += re[i] * Math.Cos(angle) - im[i] * Math.Sin(angle);
                    expectedIm[k] += re[i] * Math.Sin(angle) + im[i] * Math.Cos(angle);
                }
            }

            // Transform overwrites re and im in place with the spectrum, which is then compared to
            // 9 decimals.
            new FourierTransform(n).Transform(re, im);

            for (int k = 0; k < n; k++)
            {
                Assert.Equal(expectedRe[k], re[k], 9);
                Assert.Equal(expectedIm[k], im[k], 9);
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(12)]
        public void FourierTransformNeedsAPowerOfTwo(int n)
        {
            Assert.Throws<ArgumentException>(() => new FourierTransform(n));
        }

        [Fact]
        public void HannWindowIsZeroAtTheEndsAndOneInTheMiddle()
        {
            var window = new double[5];
            FourierTransform.GenerateHannWindow(5, window);

            // These are the values of 0.5(1 − cos(2πi/4)) for i = 0 to 4, compared within 1e-12.
            Assert.Equal(new[] { 0, 0.5, 1, 0.5, 0 }, window, (a, b) => Math.Abs(a - b) < 1e-12);
        }
    }
}
