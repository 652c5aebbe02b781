/*
 * For five overlapping windows of four interleaved x,y sample points, each starting one point
 * later, computes cubic Bezier power-basis terms and folds them into one value per axis. V must
 * hold at least 16 values (8 points), because the last window reads index 15. Only entries 0 to 4
 * of A and B are filled; entry 5 stays 0.
 */
using System.Diagnostics.CodeAnalysis;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.SkiaExtensions
{
    public static class SKPathSmoother
    {
        /// <summary>
        /// Get the sample points V, and then get the polynomial coefficients back in A and B
        /// </summary>
        private static void GetCubicBezierCoefficients(double[] V, out double[] A, out double[] B)
        {
            A = new double[6];
            B = new double[6];            
            
            for (int i = 0; i < 5; i++)
            {
                int indS = i * 2, indF = indS + 2;
                double Ax = -V[indS + 0] + 3 * V[indS + 2] - 3 * V[indS + 4] + V[indS + 6];
                double Bx = 3 * V[indS + 0] - 6 * V[indS + 2] + 3 * V[indS + 4];
                double Cx = -3 * V[indS + 0] + 3 * V[indS + 2];
                double Dx = V[indS + 0];
                double Ay = -V[indS + 1] + 3 * V[indS + 3] - 3 * V[indS + 5] + V[indS + 7];
                double By = 3 * V[indS + 1] - 6 * V[indS + 3] + 3 * V[indS + 5];
                double Cy = -3 * V[indS + 1] + 3 * V[indS + 3];
                double Dy = V[indS + 1];
                
                // With all x samples equal to c, Ax, Bx and Cx are 0 and Dx is c, so A[i] is c.
                A[i] = -Ax + 3 * Bx - 3 * Cx + Dx;
                B[i] = -Ay + 3 * By - 3 * Cy + Dy;
            }
        }
    }
}
