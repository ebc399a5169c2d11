using System.Collections;
using System.Collections.Generic;
using EduUtils.Common;
using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>How a game ended: die(CanTryAgain) is a loss (0), die(Win) a win (1).</summary>
    public enum GameOverType
    {
        CanTryAgain = 0,
        Win = 1
    }

    /// <summary>
    /// The numbers a Randomizer may still draw: min..max inclusive, minus those already drawn
    /// since the last reset and those blocked.
    /// </summary>
    public class RandomRule
    {
        private readonly int min;
        private readonly int max;
        private readonly HashSet<int> drawn = new HashSet<int>();
        private readonly HashSet<int> blocked = new HashSet<int>();

        public RandomRule(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public bool hasNumbersLeft()
        {
            return numbersLeft().Count > 0;
        }

        /// <summary>Makes every number drawable again and clears the blocks.</summary>
        public void Reset()
        {
            drawn.Clear();
            blocked.Clear();
        }

        /// <summary>The number is never drawn until the next Reset.</summary>
        public void addBlock(int n)
        {
            blocked.Add(n);
        }

        internal List<int> numbersLeft()
        {
            List<int> left = new List<int>();
            for (int n = min; n <= max; n++)
            {
                if (!drawn.Contains(n) && !blocked.Contains(n))
                {
                    left.Add(n);
                }
            }
            return left;
        }

        internal void markDrawn(int n)
        {
            drawn.Add(n);
        }

        /// <summary>Forgets the drawn numbers but keeps the blocks (the automatic reset).</summary>
        internal void clearDrawn()
        {
            drawn.Clear();
        }
    }

    /// <summary>
    /// Draws numbers without repeating them until reset. Draws go through UnityEngine.Random, so
    /// the host's seed decides them.
    /// </summary>
    public class Randomizer
    {
        private readonly bool autoReset;

        public RandomRule randomRule { get; private set; }

        /// <summary>Draws numbers from min to max, both included.</summary>
        public Randomizer(int min, int max, bool autoReset = true)
        {
            randomRule = new RandomRule(System.Math.Min(min, max), System.Math.Max(min, max));
            this.autoReset = autoReset;
        }

        /// <summary>Draws indexes of the collection: 0 to Count - 1.</summary>
        public Randomizer(ICollection collection, bool autoReset = true)
        {
            randomRule = new RandomRule(0, (collection == null ? 0 : collection.Count) - 1);
            this.autoReset = autoReset;
        }

        public int getRandom()
        {
            return getRandom(autoReset);
        }

        /// <summary>
        /// Draws a number not drawn since the last reset and not blocked. When none is left it
        /// starts over by itself if autoReset (blocks stay), otherwise it throws.
        /// </summary>
        public int getRandom(bool autoReset)
        {
            List<int> left = randomRule.numbersLeft();
            if (left.Count == 0 && autoReset)
            {
                randomRule.clearDrawn();
                left = randomRule.numbersLeft();
            }
            if (left.Count == 0)
            {
                throw new System.InvalidOperationException("Randomizer has no numbers left to draw.");
            }
            int number = left[Random.Range(0, left.Count)];
            randomRule.markDrawn(number);
            return number;
        }
    }

    /// <summary>The lives shown are the active children of this object.</summary>
    public class LifeHUD : MonoBehaviour
    {
        /// <summary>Hides the last shown life and returns how many are left.</summary>
        public int decreaseLifes()
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    child.SetActive(false);
                    break;
                }
            }
            int left = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    left++;
                }
            }
            return left;
        }
    }

    /// <summary>A cell position: x is the row, y the column.</summary>
    [System.Serializable]
    public struct GridPoint
    {
        public int x;
        public int y;

        public GridPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static GridPoint operator +(GridPoint a, GridPoint b)
        {
            return new GridPoint(a.x + b.x, a.y + b.y);
        }
    }

    /// <summary>
    /// A grid of cells stored as rows set by the scene builder: grid[x][y] is the cell in row x,
    /// column y. foreach goes over all cells row by row.
    /// </summary>
    public class GridRepGenereic<TCell, TArray> : MonoBehaviour, IEnumerable<TCell>
        where TCell : Component
        where TArray : MultiDimensionalArray<TCell>
    {
        public TArray[] rows;

        public TArray this[int x]
        {
            get { return rows[x]; }
        }

        public IEnumerator<TCell> GetEnumerator()
        {
            if (rows == null)
            {
                yield break;
            }
            foreach (TArray row in rows)
            {
                for (int y = 0; row != null && y < row.Length; y++)
                {
                    TCell cell = row[y];
                    if (cell != null)
                    {
                        yield return cell;
                    }
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>True when the cell is in the grid and a row follows its row.</summary>
        public bool hasBelow(TCell cell)
        {
            GridPoint p;
            return find(cell, out p) && p.x + 1 < rows.Length;
        }

        public GridPoint getPositionBelow(TCell cell)
        {
            return getPositionOfDirectChild(cell) + new GridPoint(1, 0);
        }

        /// <summary>The row and column of a cell of this grid.</summary>
        public GridPoint getPositionOfDirectChild(TCell cell)
        {
            GridPoint p;
            if (!find(cell, out p))
            {
                throw new System.ArgumentException("The cell is not in this grid.", "cell");
            }
            return p;
        }

        /// <summary>The cell at p, or null outside the grid.</summary>
        public TCell getChild(GridPoint p)
        {
            if (rows == null || p.x < 0 || p.x >= rows.Length || rows[p.x] == null || p.y < 0 || p.y >= rows[p.x].Length)
            {
                return null;
            }
            return rows[p.x][p.y];
        }

        private bool find(TCell cell, out GridPoint p)
        {
            p = new GridPoint(-1, -1);
            if (rows == null || cell == null)
            {
                return false;
            }
            for (int x = 0; x < rows.Length; x++)
            {
                for (int y = 0; rows[x] != null && y < rows[x].Length; y++)
                {
                    if (ReferenceEquals(rows[x][y], cell))
                    {
                        p = new GridPoint(x, y);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
