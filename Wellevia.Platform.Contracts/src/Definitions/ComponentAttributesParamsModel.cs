/*
 * Pairs a component id with a list of per-attribute parameter sets, each made of an attribute id
 * and a string-keyed dictionary of untyped values. ComponentAttributesParamsModel derives from
 * EntityModel and holds AttributeParamsModel items. In both classes the properties are write-only,
 * and their setters keep nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class AttributeParamsModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string attributeId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDictionary<string, object> parameters;

        public string AttributeId
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        /// The public name Params differs from its backing field name, parameters.
        /// </summary>
        public IDictionary<string, object> Params
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }

    public class ComponentAttributesParamsModel : EntityModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string componentId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<AttributeParamsModel> attributesParams;

        public string ComponentId
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public IList<AttributeParamsModel> AttributesParams
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
