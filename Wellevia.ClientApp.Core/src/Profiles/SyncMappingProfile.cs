/*
 * Converts synced records between the API models and the local database entities through a table
 * of lambdas keyed by the source's runtime type, so each direction of a pair is its own entry. Map
 * looks the lambda up and casts its result to the requested type. Each lambda fills the
 * type-specific members in an object initializer and then passes the new object to ToEntity or
 * ToModel, which copy the id, timestamps and deletion flag shared by every record. Nested
 * collections cross over as JSON through FromJson, and ToLink rebuilds the resource link from its
 * stored reference and integer type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Profiles
{
    /// <summary>
    ///     Sync mapping profile that handles mapping from the API (client) SDK
    ///     models to the database models
    /// </summary>
    public static class SyncMappingProfile
    {
        /// <summary>
        ///     This is our mapping strategy.
        /// </summary>
        private static IDictionary<Type, Func<object, object>> _profiles = new Dictionary<Type, Func<object, object>>
        {
            [typeof(InstrumentAnnotationModel)] = source =>
            {
                // The cast cannot fail here, because Map picks this entry only when the source's
                // exact type is the key.
                var model = (InstrumentAnnotationModel)source;
                // The store keeps the layers as JSON; both forms are filled.
                var layersJson = model.Layers == null ? null : JsonConvert.SerializeObject(model.Layers);
                // A model without a Resource is stored with a null ResourceRef and a ResourceType
                // of 0, which is default(LinkType) cast to int.
                return ToEntity(model, new InstrumentAnnotationDto
                {
                    ResourceRef = model.Resource?.ResourceRef,
                    ResourceType = (int)(model.Resource?.LinkType ?? default(LinkType)),
                    ArtistName = model.ArtistName,
                    Title = model.Title,
                    Opus = model.Opus,
                    Instrumentation = model.Instrumentation,
                    Cover = model.Cover,
                    BookmarkLayer = model.BookmarkLayer,
                    LayersJson = layersJson,
                    Layers = FromJson<List<LayerDto>>(layersJson)
                });
            },
            [typeof(InstrumentAnnotationDto)] = source =>
            {
                var dto = (InstrumentAnnotationDto)source;
                // The object list is preferred over the stored string: it is serialized again and
                // read back as model layers, LayersJson is used only when the list is null, and
                // when both are null Layers stays null.
                return ToModel(dto, new InstrumentAnnotationModel
                {
                    Resource = ToLink(dto.ResourceRef, dto.ResourceType),
                    ArtistName = dto.ArtistName,
                    Title = dto.Title,
                    Opus = dto.Opus,
                    Instrumentation = dto.Instrumentation,
                    Cover = dto.Cover,
                    BookmarkLayer = dto.BookmarkLayer,
                    Layers = FromJson<List<LayerModel>>(dto.Layers != null ? JsonConvert.SerializeObject(dto.Layers) : dto.LayersJson)
                });
            },
            [typeof(InstrumentPageAnnotationModel)] = source =>
            {
                var model = (InstrumentPageAnnotationModel)source;
                // An element value the model leaves out (null) is left out, so the entity keeps its default.
                var drawElementsJson = model.DrawElements == null ? null : JsonConvert.SerializeObject(model.DrawElements, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                // DrawElementsJson and DrawElements come from the same serialized string, so the
                // entity's two forms describe the same elements.
                return ToEntity(model, new InstrumentPageAnnotationDto
                {
                    ResourceRef = model.Resource?.ResourceRef,
                    ResourceType = (int)(model.Resource?.LinkType ?? default(LinkType)),
                    PageNumber = model.PageNumber,
                    DrawElementsJson = drawElementsJson,
                    DrawElements = FromJson<List<DrawElementDto>>(drawElementsJson)
                });
            },
            [typeof(InstrumentPageAnnotationDto)] = source =>
            {
                var dto = (InstrumentPageAnnotationDto)source;
                // ToLink always builds a LinkModel, so a record stored with ResourceRef null and
                // type 0 comes back with a non-null Resource holding those values rather than with
                // a null Resource.
                return ToModel(dto, new InstrumentPageAnnotationModel
                {
                    Resource = ToLink(dto.ResourceRef, dto.ResourceType),
                    PageNumber = dto.PageNumber,
                    DrawElements = FromJson<List<DrawElementModel>>(dto.DrawElements != null ? JsonConvert.SerializeObject(dto.DrawElements) : dto.DrawElementsJson)
                });
            },
            [typeof(UserProfileEntryModel)] = source =>
            {
                var model = (UserProfileEntryModel)source;
                // Data is stored as compact JSON text, and DeletedAt takes the model's UpdatedAt
                // only for a deleted entry, otherwise it is null.
                return ToEntity(model, new UserProfileEntry
                {
                    EntryType = model.EntryType,
                    Name = model.Name,
                    Data = model.Data?.ToString(Formatting.None),
                    DeletedAt = model.IsDeleted ? model.UpdatedAt : (DateTime?)null
                });
            },
            [typeof(UserProfileEntry)] = source =>
            {
                var dto = (UserProfileEntry)source;
                // DeletedAt is not read back; the deletion state returns only through the
                // IsDeleted flag copied by ToModel, and a Data string that is not a JSON object
                // makes JObject.Parse throw.
                return ToModel(dto, new UserProfileEntryModel
                {
                    EntryType = dto.EntryType,
                    Name = dto.Name,
                    Data = dto.Data == null ? null : JObject.Parse(dto.Data)
                });
            },
            // Tracking is only pushed: the server models expose no getters to map back from.
            [typeof(TrackingDto)] = source =>
            {
                var dto = (TrackingDto)source;
                // Stored tracking rows become server models with their link rebuilt by ToLink;
                // every other listed member is copied across unchanged.
                return ToModel(dto, new TrackingModel
                {
                    Resource = ToLink(dto.ResourceRef, dto.ResourceType),
                    StartLogging = dto.StartLogging,
                    EndLogging = dto.EndLogging,
                    ViewedInSeconds = dto.ViewedInSeconds,
                    Pages = dto.Pages,
                    IpAddress = dto.IpAddress,
                    LastIpAddress = dto.LastIpAddress,
                    IsOfflineWhenOpening = dto.IsOfflineWhenOpening,
                    IsOfflineWhenClosing = dto.IsOfflineWhenClosing,
                    DynamicSeatSessionRef = dto.DynamicSeatSessionRef,
                    CorrelationId = dto.CorrelationId
                });
            },
            [typeof(PreviewTrackingDto)] = source =>
            {
                var dto = (PreviewTrackingDto)source;
                // Like the tracking entry, but the preview-token reference is also carried, and
                // DynamicSeatSessionRef and CorrelationId are not mapped.
                return ToModel(dto, new PreviewTokenTrackingItemModel
                {
                    PreviewTokenRef = dto.PreviewTokenRef,
                    Resource = ToLink(dto.ResourceRef, dto.ResourceType),
                    StartLogging = dto.StartLogging,
                    EndLogging = dto.EndLogging,
                    ViewedInSeconds = dto.ViewedInSeconds,
                    Pages = dto.Pages,
                    IpAddress = dto.IpAddress,
                    LastIpAddress = dto.LastIpAddress,
                    IsOfflineWhenOpening = dto.IsOfflineWhenOpening,
                    IsOfflineWhenClosing = dto.IsOfflineWhenClosing
                });
            }
        };

        /// <summary>
        ///     Maps a database entity to its API model, or an API model to its database entity; the
        ///     mapping is chosen by the source's own type.
        /// </summary>
        public static TDestination Map<TDestination>(object source)
            => (TDestination)_profiles[source.GetType()](source);

        /// <summary>
        /// Returns the same entity it was given, so a lambda can build the entity inline and hand
        /// back the finished object in one expression.
        /// </summary>
        private static TEntity ToEntity<TEntity>(EntityModel model, TEntity entity) where TEntity : Entity
        {
            entity.Id = model.Id;
            entity.CreatedAt = model.CreatedAt;
            entity.UpdatedAt = model.UpdatedAt;
            entity.IsDeleted = model.IsDeleted;
            return entity;
        }

        /// <summary>
        /// Mirror of ToEntity for the other direction; the type-specific members are already set by
        /// the initializer before the base fields are copied here.
        /// </summary>
        private static TModel ToModel<TModel>(Entity entity, TModel model) where TModel : EntityModel
        {
            model.Id = entity.Id;
            model.CreatedAt = entity.CreatedAt;
            model.UpdatedAt = entity.UpdatedAt;
            model.IsDeleted = entity.IsDeleted;
            return model;
        }

        /// <summary>
        /// The integer is cast straight to LinkType without a range check, so an unknown stored
        /// number becomes an enum value with no named member.
        /// </summary>
        private static LinkModel ToLink(string resourceRef, int resourceType)
            => new LinkModel { LinkType = (LinkType)resourceType, ResourceRef = resourceRef };

        /// <summary>
        ///     Layers, bookmarks and draw elements carry the same members on both sides, so they are
        ///     mapped through their JSON form.
        /// </summary>
        private static T FromJson<T>(string json)
            => json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
    }
}
