using System;
using System.ComponentModel;
using System.Drawing;
using FenleLio.Framework;

namespace FenleLio.Utilities
{
	/// <summary>
	/// Maps values in [MinValue, MaxValue] onto Count colour bands of equal width; values outside
	/// the range take the first or last band.
	/// </summary>
	public class ColorMap : INotifyPropertyChanged
	{
		private double _minValue;
		private double _maxValue;
		private int _count;
		private ColorMapType _type;
		private UnitAttribute _unit;

		/// <summary>
		/// A null type gives <see cref="ColorMapType.HueSaturationTemperature"/>.
		/// </summary>
		public ColorMap(double minValue, double maxValue, int count, ColorMapType? type = null)
		{
			if (count < 1)
				throw new ArgumentOutOfRangeException("count", "A color map needs at least one color.");
			_minValue = minValue;
			_maxValue = maxValue;
			_count = count;
			_type = type ?? ColorMapType.HueSaturationTemperature;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public double MinValue
		{
			get { return _minValue; }
			set { _minValue = value; RaisePropertyChanged("MinValue"); }
		}

		public double MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; RaisePropertyChanged("MaxValue"); }
		}

		/// <summary>
		/// Number of colour bands.
		/// </summary>
		public int Count
		{
			get { return _count; }
		}

		public ColorMapType Type
		{
			get { return _type; }
			set { _type = value; RaisePropertyChanged("Type"); }
		}

		/// <summary>
		/// Dimension of the mapped values, or null for plain numbers.
		/// </summary>
		public UnitAttribute Unit
		{
			get { return _unit; }
			set { _unit = value; RaisePropertyChanged("Unit"); }
		}

		/// <summary>
		/// Colour of band index (0 is the band at MinValue).
		/// </summary>
		public Color this[int index]
		{
			get
			{
				if (index < 0 || index >= _count)
					throw new ArgumentOutOfRangeException("index");
				double t = _count == 1 ? 0.0 : (double)index / (_count - 1);
				return ColorAt(t);
			}
		}

		/// <summary>
		/// Colour of the band that holds value.
		/// </summary>
		public Color GetColor(double value)
		{
			return this[GetIndex(value)];
		}

		/// <summary>
		/// Band index that holds value; NaN gives band 0.
		/// </summary>
		public int GetIndex(double value)
		{
			double span = _maxValue - _minValue;
			if (span == 0.0 || double.IsNaN(value))
				return 0;
			int i = (int)System.Math.Floor((value - _minValue) / span * _count);
			return System.Math.Max(0, System.Math.Min(_count - 1, i));
		}

		/// <summary>
		/// Value at the middle of band index.
		/// </summary>
		public double GetMeanValueForColor(int index)
		{
			return _minValue + (index + 0.5) * (_maxValue - _minValue) / _count;
		}

		private Color ColorAt(double t)
		{
			switch (_type)
			{
				default:
					// Hue 240 degrees (blue) at t = 0 down to 0 degrees (red) at t = 1.
					return FromHue(240.0 * (1.0 - t));
			}
		}

		/// <summary>
		/// Fully saturated, full brightness colour of hue degrees.
		/// </summary>
		private static Color FromHue(double hue)
		{
			double h = hue / 60.0;
			int sector = (int)System.Math.Floor(h) % 6;
			double f = h - System.Math.Floor(h);
			int up = (int)System.Math.Round(255.0 * f);
			int down = 255 - up;
			switch (sector)
			{
				case 0: return Color.FromArgb(255, up, 0);
				case 1: return Color.FromArgb(down, 255, 0);
				case 2: return Color.FromArgb(0, 255, up);
				case 3: return Color.FromArgb(0, down, 255);
				case 4: return Color.FromArgb(up, 0, 255);
				default: return Color.FromArgb(255, 0, down);
			}
		}

		private void RaisePropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
	}
}
