using System;
using System.ComponentModel;
using System.Reflection;

namespace SolleTor.Garnet.Data
{
    /// <summary>
    /// Base class of the entities that the behaviors edit. BeginEdit keeps a copy of the entity's
    /// values, CancelEdit puts them back and EndEdit drops the copy.
    /// </summary>
    [Serializable]
    public abstract class EditableEntity : IEditableObject
    {
        [NonSerialized]
        private EditableEntity m_backup;

        /// <summary>
        /// Keeps the current values; a second call before EndEdit or CancelEdit keeps the first copy.
        /// </summary>
        public void BeginEdit()
        {
            if (m_backup == null)
            {
                m_backup = (EditableEntity)MemberwiseClone();
            }
        }

        /// <summary>
        /// Puts back the values kept by BeginEdit.
        /// </summary>
        public void CancelEdit()
        {
            if (m_backup == null)
            {
                return;
            }
            for (Type type = GetType(); type != typeof(EditableEntity); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(this, field.GetValue(m_backup));
                }
            }
            m_backup = null;
        }

        /// <summary>
        /// Keeps the edited values.
        /// </summary>
        public void EndEdit()
        {
            m_backup = null;
        }
    }
}
