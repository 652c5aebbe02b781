using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.Core.Validation.Messages
{
    /// <summary>
    /// Each severity view filters the list again every time it is read, so it always reflects the
    /// current contents.
    /// </summary>
    public class MessageList : List<Message>
    {
        public MessageList()
        {
        }

        public MessageList(IEnumerable<Message> messages) : base(messages)
        {
        }

        /// <summary>
        /// Returns all error type of <see cref="MessageList"/>.
        /// </summary>
        /// <value>The errors.</value>
        public IQueryable<Message> Errors => this.Where(x => x.Severity == MessageSeverity.Error).AsQueryable();

        /// <summary>
        /// Returns all warnings type of <see cref="MessageList"/>.
        /// </summary>
        /// <value>The warnings.</value>
        public IQueryable<Message> Warnings => this.Where(x => x.Severity == MessageSeverity.Warning).AsQueryable();

        /// <summary>
        /// Returns all Information type of <see cref="MessageList"/>.
        /// </summary>
        /// <value>The information.</value>
        public IQueryable<Message> Information => this.Where(x => x.Severity == MessageSeverity.Information).AsQueryable();
    }
}
