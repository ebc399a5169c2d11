using UnityEngine;

namespace EduUtils.Common
{
    /// <summary>One row of a grid, kept as a serializable class so Unity can store arrays of rows.</summary>
    [System.Serializable]
    public class MultiDimensionalArray<T>
    {
        public T[] array;

        public MultiDimensionalArray(int size)
        {
            array = new T[size];
        }

        public T this[int index]
        {
            get { return array[index]; }
            set { array[index] = value; }
        }

        public int Length
        {
            get { return array == null ? 0 : array.Length; }
        }
    }

    public static class ArrayUtils
    {
        /// <summary>Shuffles the array in place (Fisher-Yates, with UnityEngine.Random).</summary>
        public static void randomize<T>(ref T[] array)
        {
            if (array == null)
            {
                return;
            }
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T temp = array[i];
                array[i] = array[j];
                array[j] = temp;
            }
        }
    }
}
