/*
 * Adds a title id and a display order to the inherited entity model, and serves as the base of the
 * setting, tool, widget and category definition models.
 */
namespace Wellevia.Platform.Contracts.Definitions.Base
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Wellevia.Platform.Contracts.Profiles;

    public class BaseDefinitionModel : EntityModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_TitleId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_DisplayOrder;

        public string TitleId { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_TitleId; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_TitleId = value; } }

        /// <summary>
        /// Not nullable, so an unset order reads as 0 and sorts together with any order that was
        /// set to 0 on purpose.
        /// </summary>
        public int DisplayOrder { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_DisplayOrder; } [MethodImpl(MethodImplOptions.NoInlining)] set { m_DisplayOrder = value; } }
    }
}
