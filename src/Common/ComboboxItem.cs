namespace RAWanizer.Common
{
    /// <summary>
    /// An entry of a combo box: the box shows Text, and the caller reads Value back
    /// </summary>
    public class ComboboxItem
    {
        /// <summary>
        /// Gets or sets the text the combo box shows
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the value behind the text
        /// </summary>
        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
