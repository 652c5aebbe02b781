// Stand-in for MvvmCross (not served): one working binding between a source value of the data
// context and a target property of a view. Source changes are converted and written to the target
// on the main thread (one-way, two-way, one-time); in two-way and one-way-to-source mode the
// target's changes are converted back and written to the source.
using System;
using System.Globalization;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Source;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Bindings
{
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly IMvxSourceValue _source;
        private readonly IMvxValueConverter _converter;
        private readonly object _converterParameter;
        private readonly object _fallbackValue;
        private readonly bool _hasFallback;
        private readonly MvxBindingMode _mode;
        private IMvxTargetBinding _targetBinding;
        private bool _updatingSource;
        private bool _sentOnce;

        public MvxFullBinding(object target, string targetName, IMvxSourceValue source, IMvxValueConverter converter,
            object converterParameter, object fallbackValue, bool hasFallback, MvxBindingMode mode)
        {
            _source = source;
            _converter = converter;
            _converterParameter = converterParameter;
            _fallbackValue = fallbackValue;
            _hasFallback = hasFallback;
            var registry = MvxSingleton<IMvxTargetBindingFactoryRegistry>.Instance ?? new MvxTargetBindingFactoryRegistry();
            if (!registry.TryCreateBinding(target, targetName, out _targetBinding))
            {
                MvxLog.Instance.Warn("Binding: no target property '{0}' on {1}", targetName, target?.GetType().Name);
                return;
            }
            _mode = mode == MvxBindingMode.Default ? _targetBinding.DefaultMode : mode;
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _targetBinding.ValueChanged += OnTargetChanged;
                _targetBinding.SubscribeToEvents();
            }
            if (_mode != MvxBindingMode.OneWayToSource)
                _source.Changed += OnSourceChanged;
        }

        public object DataContext
        {
            get => _source.DataContext;
            set
            {
                _source.DataContext = value;
                if (_targetBinding != null && _mode != MvxBindingMode.OneWayToSource)
                    UpdateTarget();
            }
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            if (_updatingSource || _mode == MvxBindingMode.OneTime)
                return;
            var dispatcher = MvxSingleton<IMvxMainThreadDispatcher>.Instance;
            if (dispatcher == null)
                UpdateTarget();
            else
                dispatcher.RequestMainThreadAction(UpdateTarget);
        }

        private void UpdateTarget()
        {
            var target = _targetBinding;
            if (target == null || (_mode == MvxBindingMode.OneTime && _sentOnce && _source.DataContext != null))
                return;
            if (_source.TryGetValue(out var value))
            {
                _sentOnce = _source.DataContext != null;
                try
                {
                    if (_converter != null)
                        value = _converter.Convert(value, target.TargetValueType, _converterParameter, CultureInfo.CurrentUICulture);
                }
                catch (Exception exception)
                {
                    MvxLog.Instance.Warn("Binding: converter {0} failed: {1}", _converter.GetType().Name, exception.Message);
                    if (!_hasFallback)
                        return;
                    value = _fallbackValue;
                }
            }
            else if (_hasFallback)
                value = _fallbackValue;
            else if (_source.DataContext == null)
                return;
            else
                value = null;
            try
            {
                target.SetValue(value);
            }
            catch (Exception exception)
            {
                MvxLog.Instance.Warn("Binding: setting {0} failed: {1}", target.GetType().Name, exception.Message);
            }
        }

        private void OnTargetChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (_source.DataContext == null)
                return;
            var value = e.Value;
            if (_converter != null)
                value = _converter.ConvertBack(value, _source.SourceType ?? typeof(object), _converterParameter, CultureInfo.CurrentUICulture);
            _updatingSource = true;
            try
            {
                _source.SetValue(value);
            }
            finally
            {
                _updatingSource = false;
            }
        }

        public void Dispose()
        {
            if (_targetBinding != null)
            {
                _targetBinding.ValueChanged -= OnTargetChanged;
                _targetBinding.Dispose();
                _targetBinding = null;
            }
            _source.Changed -= OnSourceChanged;
            _source.Dispose();
        }
    }
}
