namespace AlnoZa.Utils
{
    /// <summary>
    /// An entry of a ComboBox that keeps an item and the text the ComboBox shows for it.
    /// </summary>
    public class ComboBoxItem<T>
    {
        private readonly string m_Text;

        public ComboBoxItem(T item, string text)
        {
            Item = item;
            m_Text = text;
        }

        /// <summary>
        /// The item behind the entry, such as the chosen Preset.
        /// </summary>
        public T Item { get; }

        /// <summary>
        /// The ComboBox shows an entry by its ToString, so this gives the text.
        /// </summary>
        public override string ToString()
        {
            return m_Text;
        }
    }
}
