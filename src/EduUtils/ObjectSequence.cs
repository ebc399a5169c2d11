using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Shows exactly one of its children (the current one) and hides the others.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        [SerializeField]
        private uint currentChildIndex;

        /// <summary>
        /// The children as set in the inspector, when set: objects parented to the sequence besides
        /// them (a station on a grid cell, a train's buttons) are left alone.
        /// </summary>
        public GameObject[] items;

        /// <summary>The items if set, else the transform's children, in order.</summary>
        public GameObject[] children
        {
            get
            {
                if (items != null && items.Length > 0)
                {
                    return items;
                }
                GameObject[] result = new GameObject[transform.childCount];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = transform.GetChild(i).gameObject;
                }
                return result;
            }
        }

        public uint CurrentChildIndex
        {
            get { return currentChildIndex; }
        }

        /// <summary>The shown child (null if the index is outside the children).</summary>
        public GameObject CurrentChild
        {
            get
            {
                GameObject[] all = children;
                return currentChildIndex >= all.Length ? null : all[currentChildIndex];
            }
        }

        protected virtual void Awake()
        {
            showCurrent();
        }

        public void setCurrentChildIndex(int index)
        {
            if (index < 0)
            {
                throw new System.ArgumentOutOfRangeException("index", index, "Child index must not be negative.");
            }
            setCurrentChildIndex((uint)index);
        }

        /// <summary>Shows the child at index at once and hides the others.</summary>
        public void setCurrentChildIndex(uint index)
        {
            if (index >= children.Length)
            {
                throw new System.ArgumentOutOfRangeException("index", index,
                    name + " has " + children.Length + " children.");
            }
            currentChildIndex = index;
            showCurrent();
        }

        public void setRandomCurrentChildIndex()
        {
            setCurrentChildIndex(Random.Range(0, children.Length));
        }

        /// <summary>The T component on the current child.</summary>
        public T GetCurrentSavedComponent<T>() where T : Component
        {
            GameObject child = CurrentChild;
            return child == null ? null : child.GetComponent<T>();
        }

        private void showCurrent()
        {
            GameObject[] all = children;
            for (int i = 0; i < all.Length; i++)
            {
                GameObject child = all[i];
                bool shown = i == currentChildIndex;
                if (child.activeSelf != shown)
                {
                    child.SetActive(shown);
                }
            }
        }
    }

    /// <summary>
    /// Shows a number with one digit sequence (children 0..9) a digit, most significant first;
    /// sequences past the number's last digit are hidden.
    /// </summary>
    public class ObjectSequenceNumberDisplay : MonoBehaviour
    {
        public ObjectSequence[] numbers;

        [SerializeField]
        private int number;

        /// <summary>The number shown; writing it shows the new number.</summary>
        public int currentNumber
        {
            get { return number; }
            set { setNumber(value); }
        }

        private void Start()
        {
            setNumber(currentNumber);
        }

        /// <summary>
        /// Sets and shows the number. Negative numbers show as 0; numbers with more digits than
        /// sequences show as all nines.
        /// </summary>
        public void setNumber(int number)
        {
            this.number = number;
            if (numbers == null)
            {
                return;
            }
            string digits = System.Math.Max(0, number).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (digits.Length > numbers.Length)
            {
                digits = new string('9', numbers.Length);
            }
            for (int i = 0; i < numbers.Length; i++)
            {
                if (numbers[i] == null)
                {
                    continue;
                }
                bool used = i < digits.Length;
                if (numbers[i].gameObject.activeSelf != used)
                {
                    numbers[i].gameObject.SetActive(used);
                }
                if (used)
                {
                    numbers[i].setCurrentChildIndex(digits[i] - '0');
                }
            }
        }
    }
}
