using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELVENOR.LevelComponents
{
    /// <summary>
    /// Reads a level file: one line a row of cells, the cells split by commas. 0 is an empty cell
    /// and n is a wall drawn with wall texture n - 1.
    /// </summary>
    public class LevelReader
    {
        public const int CellSize = 32;

        /// <summary>
        /// The grid is indexed [x, y], x being the column and y the row.
        /// </summary>
        public int[,] ReadLevel(string path)
        {
            string[] lines = File.ReadAllLines(path).Where(line => line.Trim().Length > 0).ToArray();
            int[,] grid = new int[lines[0].Split(',').Length, lines.Length];
            for (int y = 0; y < lines.Length; y++)
            {
                string[] cells = lines[y].Split(',');
                for (int x = 0; x < cells.Length; x++)
                {
                    grid[x, y] = int.Parse(cells[x]);
                }
            }
            return grid;
        }

        /// <summary>
        /// One collider for each wall cell.
        /// </summary>
        public Rectangle[] GenerateRectangles(int[,] grid)
        {
            List<Rectangle> rectangles = new List<Rectangle>();
            for (int x = 0; x < grid.GetLength(0); x++)
            {
                for (int y = 0; y < grid.GetLength(1); y++)
                {
                    if (grid[x, y] != 0)
                    {
                        rectangles.Add(new Rectangle(x * CellSize, y * CellSize, CellSize, CellSize));
                    }
                }
            }
            return rectangles.ToArray();
        }
    }
}
