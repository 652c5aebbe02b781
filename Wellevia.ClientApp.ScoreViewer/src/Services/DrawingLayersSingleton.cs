/*
 * Holds process-wide annotation flags behind a lazily created single instance. Setting
 * IsInAnnotationMode or IsDrawing to true latches DidPenTriggerAnnotationMode to true. Setting
 * either to false leaves the latch as it is; only its internal setter can clear it.
 */
using System.Runtime.CompilerServices;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class DrawingLayersSingleton
    {
        private static DrawingLayersSingleton instance = null;
        private static bool _isInAnnotationMode;

        private readonly IAnnotationService _annotationService;
        private readonly IDataStore<InstrumentPageAnnotationDto> _annotationPageStore;

        private readonly KdaSettings _settings;
        private readonly IMvxLog _log;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DrawingLayersSingleton() { }

        public static DrawingLayersSingleton Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Creates the instance on first access and returns that same instance afterwards.
                return instance = (instance == null) ? new DrawingLayersSingleton() : instance;
            }
        }
        public static bool IsInAnnotationMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isInAnnotationMode = value;
                if (_isInAnnotationMode)
                {
                    DidPenTriggerAnnotationMode = true;
                }
            }
        }
        /// <summary>
        /// Write-only and stores nothing itself; only true has an effect.
        /// </summary>
        public static bool IsDrawing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value)
                    DidPenTriggerAnnotationMode = true;
            }
        }
        public static bool DidPenTriggerAnnotationMode { get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
    }
}
