// Stand-in for CoreAnimation (macOS host, not available here): CALayer, a layer tree that keeps its looks and draws nothing.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CALayer : NSObject
	{
		public const string GravityResize = "resize";
		public const string GravityResizeAspectFill = "resizeAspectFill";

		private readonly List<CALayer> _sublayers = new List<CALayer>();
		private readonly Dictionary<string, CAAnimation> _animations = new Dictionary<string, CAAnimation>();
		private CGRect _frame;

		public CALayer() { }
		public CALayer(IntPtr handle) : base(handle) { }
		public CALayer(NSCoder coder) : base(coder) { }
		protected CALayer(NSObjectFlag t) : base(t) { }

		public static CALayer Create() => new CALayer();

		/// <summary>
		/// Setting Frame leaves Position alone and zeroes the bounds origin; Core Animation keeps
		/// the bounds origin and moves Position to the frame's centre.
		/// </summary>
		public virtual CGRect Frame { get => _frame; set { _frame = value; Bounds = new CGRect(0, 0, value.Width, value.Height); } }
		public virtual CGRect Bounds { get; set; }
		public virtual CGPoint Position { get; set; }
		public virtual string Name { get; set; }
		public virtual CGColor BackgroundColor { get; set; }
		public virtual CGColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; }
		public virtual nfloat CornerRadius { get; set; }
		public virtual CACornerMask MaskedCorners { get; set; } = CACornerMask.MinXMinYCorner | CACornerMask.MaxXMinYCorner | CACornerMask.MinXMaxYCorner | CACornerMask.MaxXMaxYCorner;
		public virtual bool MasksToBounds { get; set; }
		public virtual bool Hidden { get; set; }
		public virtual float Opacity { get; set; } = 1;
		public virtual CGColor ShadowColor { get; set; }
		public virtual CGSize ShadowOffset { get; set; }
		public virtual CALayer Mask { get; set; }
		public virtual CALayer Superlayer { get; private set; }
		public virtual CALayer[] Sublayers
		{
			get => _sublayers.Count == 0 ? null : _sublayers.ToArray();
			set
			{
				foreach (var layer in _sublayers.ToArray())
					layer.RemoveFromSuperLayer();
				if (value != null)
					foreach (var layer in value)
						AddSublayer(layer);
			}
		}
		public virtual CGImage Contents { get; set; }
		public virtual string ContentsGravity { get; set; } = GravityResize;
		public virtual NSDictionary Actions { get; set; }

		public virtual void AddSublayer(CALayer layer)
		{
			if (layer == null)
				return;
			layer.RemoveFromSuperLayer();
			_sublayers.Add(layer);
			layer.Superlayer = this;
		}


		public virtual void RemoveFromSuperLayer()
		{
			Superlayer?._sublayers.Remove(this);
			Superlayer = null;
		}

		/// <summary>
		/// The animation is only stored and never runs; a null key gets a fresh GUID as its name.
		/// </summary>
		public virtual void AddAnimation(CAAnimation animation, string key) => _animations[key ?? Guid.NewGuid().ToString()] = animation;
	}
}
