namespace SolleTor.Garnet.WinForms.Behaviors
{
    public partial class ListBoxSelectionBehavior<T, TChild>
    {
        /// <summary>
        /// The master binding source's current entity, null when there is none.
        /// </summary>
        public T Current
        {
            get { return m_bsBindingSource.Current as T; }
        }
    }
}
