using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ReportingConfig.UI.CustomProperties
{
    /// <summary>
    /// A list wrapper that forwards the change notifications of its items..
    /// </summary>
    /// <typeparam name="T">The item type..</typeparam>
    public class ListProperty<T> : INotifyCollectionChanged
    {
        /// <summary>
        /// The observable collection..
        /// </summary>
        private ObservableCollection<T> m_data;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListProperty{T}" /> class..
        /// </summary>
        internal ListProperty()
        {
            // The forwarded event's sender is the inner collection, not this wrapper, so handlers
            // should not cast the sender to ListProperty.
            this.m_data = new ObservableCollection<T>();
            this.m_data.CollectionChanged +=
                (s, e) => this.CollectionChanged?.Invoke(s, e);
        }

        /// <summary>
        /// Gets or sets the item at the given index.
        /// </summary>
        /// <param name="index">The position of the item..</param>
        /// <returns>The item, or the default value when the index is not filled..</returns>
        public T this[int index]
        {
            get
            {
                // A read past the end returns default(T) instead of throwing, so unset slots read
                // as null or zero. A negative index still throws.
                if (this.m_data.Count > index)
                {
                    return this.m_data[index];
                }
                else
                {
                    return default(T);
                }
            }

            set
            {
                // Writing exactly at Count appends. Writing further past the end throws, because
                // Insert only accepts 0 to Count. For example, with 2 items, index 2 appends and
                // index 3 fails.
                if (this.m_data.Count > index)
                    this.m_data[index] = value;
                else
                    this.m_data.Insert(index, value);
            }
        }

        /// <summary>
        /// Determines whether all items satisfy a condition..
        /// </summary>
        /// <param name="predicate">The condition to test..</param>
        /// <returns>True if every item satisfies the condition..</returns>
        public bool All(Func<T, bool> predicate)
        {
            // An empty list returns true for any predicate.
            return m_data.All(predicate);
        }

        /// <summary>
        /// The event collection changed handler..
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
