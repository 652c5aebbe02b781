/*
 * Builds a display name for a layer from how its associations link action layers to rendering
 * layers in its lineage. Buttons layers return the Buttons type, and layers with no associations
 * return their own name. Otherwise each association adds one semicolon-separated entry. Any
 * association that cannot be resolved makes the whole result empty.
 */
using System;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
	public static class GeneratorLayerName
	{
		public static string GetGeneratedLayerName(this LayerDto layer)
		{
			var generatedLayerName = string.Empty;

			if (layer.Type.Equals(LayerType.Buttons))
			{
				return LayerType.Buttons;
			}

			if (!layer.Associations.Any())
			{
				return layer.Name;
			}

			// Each pass reads Associations[i] and adds one entry for it.
			for (var i = 0; i < layer.Associations.Count; i++)
			{
				// Association indexes point into these filtered lists of rendering layers and
				// gesture or interaction layers, not into Lineage itself.
				var renderingLayers = layer.Lineage.Where(x => x?.Type?.Contains(LayerType.Rendering) == true).ToList();
				var actionLayers = layer.Lineage.Where(x => x?.Type?.Contains(LayerType.Gesture) == true || x?.Type?.Contains(LayerType.Interaction) == true).ToList();

				if (!layer.Associations.Any() || renderingLayers.Count == 0 || actionLayers.Count == 0)
				{
					return string.Empty;
				}
				
				// An index past the end of its list ends the whole name as empty instead of
				// skipping that association.
				if (layer.Associations[i]?.Trigger?.LayerGroupIndex > actionLayers.Count - 1)
				{
					return string.Empty;
				}
				
				if (layer.Associations[i]?.Target?.LayerGroupIndex > renderingLayers.Count - 1)
				{
					return string.Empty;
				}
				
				// Only the text after the last dot of each layer type is kept.
				var action = actionLayers[layer.Associations[i].Trigger.LayerGroupIndex].Type?.Split('.').Last() ?? string.Empty;
				var target = renderingLayers[layer.Associations[i].Target.LayerGroupIndex].Type?.Split('.').Last() ?? string.Empty;

				if (string.IsNullOrWhiteSpace(action) || string.IsNullOrWhiteSpace(target))
				{
					return string.Empty;
				}
				
				if (string.IsNullOrWhiteSpace(layer.Argument))
				{
					// For types ending in .Fill and .Tap the entry is Fill_Tap; adding an Argument
					// ending in .Red would give Red_Fill_Tap instead.
					generatedLayerName += $"{target}_{action};";
					continue;
				}
				
				if (layer.Argument.Contains(layer.Argument))
				{
					generatedLayerName += $"{layer.Argument.Split('.').Last()}_{target}_{action};";
					continue;
				}
			}

			// Drops the trailing semicolon, so entries A; and B; give A;B.
			return string.IsNullOrEmpty(generatedLayerName) ? string.Empty : generatedLayerName.Remove(generatedLayerName.Length - 1);
		}
	}
}
