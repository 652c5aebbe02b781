/*
 * Converts bookmark and layer DTOs to and from their models. ToBookmark builds a BookMark and its
 * layer dictionary from a BookMarkDto. ToDto goes the other way and calls ToLayerDto for each
 * layer. ToLayerDto in turn calls ToDto for every bookmark that layer holds, so nested bookmarks
 * get the same version bump and new modified time as the top-level one.
 */
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Controls.Courses;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class Mapper
    {
        public static BookMark ToBookmark(this BookMarkDto dto, KdaInformationModel model = null)
        {
            // With no model, the list still holds one null entry rather than being empty.
            var files = new List<ExtendedRecent> { model?.ToExtendedRecent() };
            // LayerDictionary is keyed by layer name, so two layers with the same name make
            // ToDictionary throw, and null Layers leaves the dictionary null. InitialCourseLoad is
            // set true on every bookmark mapped here.
            return new BookMark
            {
                Downloaded = dto.Downloaded,
                Favorite = dto.Favorite,
                ModifiedDate = dto.ModifiedDate,
                OwnerId = dto.OwnerId,
                SyncedDate = dto.SyncedDate,
                Version = dto.Version,
                Id = dto.Id,
                Title = dto.Title,
                InitialCourseLoad = true,
                Recent = files,
                CreatedBy = dto.CreatedBy,
                Payload = dto.Payload,
                LayerDictionary = dto.Layers?.Select(item => new Layer(item)).ToDictionary(item => item.Name, item => item)
            };
        }

        public static LayerDto ToLayerDto(this Layer layer)
        {
            // UpdatedAt falls back to CreatedAt when the layer has no update time.
            return new LayerDto
            {
                Bookmarks = layer.Bookmarks?.Select(item => item.ToDto()).ToList(),
                DisplayDate = layer.DisplayDate,
                Expires = layer.Expires,
                Id = layer.Id,
                LayerType = layer.Type,
                UpdatedAt = layer.UpdatedAt ?? layer.CreatedAt,
                Name = layer.Name,
                OwnerId = layer.OwnerId,
                ScoreId = layer.ScoreId,
                SyncedDate = layer.SyncedDate,
                Version = layer.Version,
                IsVisible = layer.IsVisible
            };
        }

        /// <summary>
        /// Building a DTO always bumps Version by one, stamps local time and resets Downloaded and
        /// Favorite to zero, so calling it twice bumps the version twice.
        /// </summary>
        public static BookMarkDto ToDto(this BookMark bookMark)
        {
            // Layers is a deferred Select, so each enumeration of it builds new LayerDto objects
            // and, through ToLayerDto, new nested bookmark DTOs with fresh timestamps and bumped
            // versions.
            return new BookMarkDto
            {
                Downloaded = 0,
                Favorite = 0,
                Id = bookMark.Id,
                ModifiedDate = DateTime.Now,
                OwnerId = bookMark.OwnerId,
                SyncedDate = bookMark.SyncedDate,
                Version = (bookMark.Version + 1),
                Title = bookMark.Title,
                CreatedBy = bookMark.CreatedBy,
                Payload = bookMark.Payload,
                Layers = bookMark.LayerDictionary?.Select(item => item.Value.ToLayerDto())
            };
        }
    }
}
