using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Shows exactly one of its transform's children (the current one) and hides the others.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        [SerializeField]
        private uint currentChildIndex;

        /// <summary>The transform's children, in order.</summary>
        public GameObject[] children
        {
            get
            {
                GameObject[] result = new GameObject[transform.childCount];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = transform.GetChild(i).gameObject;
                }
                return result;
            }
        }

        public uint CurrentChildIndex => currentChildIndex;

        /// <summary>The shown child (null if the index is outside the children).</summary>
        public GameObject CurrentChild
        {
            get
            {
                if (currentChildIndex >= transform.childCount)
                {
                    return null;
                }
                return transform.GetChild((int)currentChildIndex).gameObject;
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
            if (index >= transform.childCount)
            {
                throw new System.ArgumentOutOfRangeException("index", index,
                    name + " has " + transform.childCount + " children.");
            }
            currentChildIndex = index;
            showCurrent();
        }

        public void setRandomCurrentChildIndex()
        {
            setCurrentChildIndex(Random.Range(0, transform.childCount));
        }

        /// <summary>The T component on the current child.</summary>
        public T GetCurrentSavedComponent<T>() where T : Component
        {
            GameObject child = CurrentChild;
            return child == null ? null : child.GetComponent<T>();
        }

        private void showCurrent()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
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
