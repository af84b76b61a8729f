namespace SolleTor.Garnet.WinForms.Behaviors
{
    public partial class ComboBoxFormBehavior<T>
    {
        /// <summary>
        /// The binding source's current entity, null when there is none.
        /// </summary>
        public T Current
        {
            get { return m_bsBindingSource.Current as T; }
        }
    }
}
