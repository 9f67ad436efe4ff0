using System;
namespace DCTLib
{
    /// <summary>
    /// Implements 2D DCT-II and DCT-III transforms (inverse of DCT-II).
    /// Input/output as double[,].
    /// </summary>
    public class DCT
    {
        public int Width;
        public int Height;

        public DCT(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// 2D DCT-II, forward transform
        /// </summary>
        /// <param name="input">Spatial domain data (Width x Height)</param>
        /// <returns>Frequency domain coefficients (Width x Height)</returns>
        public double[,] DCT2D(double[,] input)
        {
            double[,] output = new double[Width, Height];
            for (int u = 0; u < Width; u++)
            {
                for (int v = 0; v < Height; v++)
                {
                    double sum = 0.0;
                    for (int x = 0; x < Width; x++)
                    {
                        for (int y = 0; y < Height; y++)
                        {
                            double val = input[x, y];
                            
                            sum += BasisFunction(val, u, v, x, y);
                        }
                    }
                    output[u, v] = sum * Scalar()
                                                 * Scale(u) * Scale(v);
                }
            }
            return output;
        }

        /// <summary>
        /// 2D DCT-III, inverse of 2D DCT-II (exact inverse)
        /// </summary>
        /// <param name="coeffs">Frequency domain coefficients (Width x Height)</param>
        /// <returns>Spatial domain data (Width x Height)</returns>
        public double[,] IDCT2D(double[,] coeffs)
        {
            double[,] output = new double[Width, Height];
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    double sum = 0;
                    for (int u = 0; u < Width; u++)
                    {
                        for (int v = 0; v < Height; v++)
                        {
                            double c = coeffs[u, v];
                            sum += BasisFunction(c, u, v, x, y) * Scale(u) * Scale(v);
                        }
                    }
                    output[x, y] = sum * Scalar();
                }
            }
            return output;
        }

        public double BasisFunction(double data, double u, double v, double x, double y)
        {
            double cos1 = Math.Cos(((2 * x + 1) * u * Math.PI) / (2 * Width));
            double cos2 = Math.Cos(((2 * y + 1) * v * Math.PI) / (2 * Height));
            return data * cos1 * cos2;
        }

        private double Scale(int u)
        {
            if (u == 0)
            {
                return 1.0 / Math.Sqrt(2.0);
            }
            else
            {
                return 1.0;
            }
        }

        private double Scalar()
        {
            return 2.0 / Math.Sqrt((double)Width * Height);
        }
    }
}
