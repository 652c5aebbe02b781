/*
 * Summary of a single annotation layer: its id, display name, last update time and annotation
 * version.
 */
using System;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class AnnotationLayerInfoModel
    {
        public string Id { get; set; }

        public DateTime UpdatedAt { get; set; }

        public string Name { get; set; }

        public AnnotationVersion AnnotationVersion { get; set; }
    }
}
