/*
 * Stores a sample as an editable list of values and computes its descriptive statistics lazily.
 * The first statistic read after a change runs one pass that fills every cached field and sets
 * _isComputed. Each list operation that changes the data clears the flag again, while reads leave
 * it set. Persistence writes the data, the cached results and the flag together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	public class SampleDataStatistics : PersistableBase, ISampledDataStats, IStatistics, IList<double>
	{
		#region Constructors

		public SampleDataStatistics()
		{
			_data = new List<double>();
		}

		public SampleDataStatistics(IEnumerable<double> data)
		{
			_data = new List<double>(data);
		}

		public SampleDataStatistics(IEnumerable<int> data)
		{
			_data = new List<double>();
			foreach (int i in data) _data.Add(i);
		}

		#endregion

		#region Statistics Calculation

		/// <summary>
		/// Refreshes only the count and leaves _isComputed false, so the next statistic read still
		/// runs the full pass.
		/// </summary>
		private void computeCount()
		{
			_count = _data.Count;
		}

		private void computeStatistics()
		{
			_count = _data.Count;
			if (_count > 0)
			{
				computeSumMinMaxMean();
				computeStandardDeviation();
				computeSkewness();
				computeKurtosis();
			}
			else
			{
				// An empty sample reports zero for every statistic instead of dividing by a zero
				// count.
				_sum = 0;
				_min = 0;
				_max = 0;
				_mean = 0;
				_stdDev = 0;
				_skew = 0;
				_kurtosis = 0;
			}

			_isComputed = true;
		}

		private void computeSumMinMaxMean()
		{
			_sum = 0;
			// Starting from the opposite extremes lets the first data point replace both bounds.
			_min = double.MaxValue;
			_max = double.MinValue;
			_mean = 0;

			for (int i = 0; i < _count; ++i)
			{
				_sum += _data[i];
				if (_data[i] < _min)
				{
					_min = _data[i];
				}
				if (_data[i] > _max)
				{
					_max = _data[i];
				}
			}
			_mean = _sum / (double) _count;
		}

		private void computeStandardDeviation()
		{
			_stdDev = 0;
			for (int i = 0; i < _count; ++i)
			{
				_stdDev += System.Math.Pow(_data[i] - _mean, 2.0);
			}
			// Sample standard deviation with n - 1 as the divisor. For {2, 4, 6} the mean is 4 and
			// the squared deviations sum to 8; 8 / 2 = 4, so the result is 2. A single value gives
			// 0/0, which is NaN.
			_stdDev = System.Math.Pow(_stdDev / (_count - 1.0), 0.5);
		}

		private void computeSkewness()
		{
			_skew = 0;
			if (_count > 0)
			{
				for (int i = 0; i < _count; ++i)
				{
					_skew += System.Math.Pow((_data[i] - _mean) / _stdDev, 3.0);
				}
				// Scales the sum of cubed standardized deviations by n / ((n - 1)(n - 2)); with
				// fewer than three values that divisor is zero.
				_skew = _skew*_count/((_count - 1.0)*(_count - 2.0));
			}
		}

		private void computeKurtosis()
		{
			_kurtosis = 0;
			if (_count > 0)
			{
				for (int i = 0; i < _count; ++i)
				{
					_kurtosis += System.Math.Pow((_data[i] - _mean)/_stdDev, 4.0);
				}
				double n = _count;
				// Bias-corrected excess kurtosis: the second term subtracts 3(n - 1)² / ((n - 2)(n
				// - 3)). All divisors are nonzero only with at least four values.
				_kurtosis = _kurtosis*(n*(n + 1))/((n - 1)*(n - 2)*(n - 3))
				            - 3*System.Math.Pow(n - 1, 2.0)/((n - 2)*(n - 3));
			}
		}

		#endregion

		#region ISampledDataStats Interface

		public int Count
		{
			get
			{
				if (!_isComputed)
					computeCount();
				return _count;
			}
		}

		public double Sum
		{
			get
			{
				if (!_isComputed)
					computeStatistics();
				return _sum;
			}
		}

		public double Min
		{
			get
			{
				if (!_isComputed)
					computeStatistics();
				return _min;
			}
		}

		public double Max
		{
			get
			{
				if (!_isComputed)
					computeStatistics();
				return _max;
			}
		}

		public double StandardDeviation
		{
			get
			{
				if (!_isComputed)
					computeStatistics();
				return _stdDev;
			}
		}


		public double Skewness
		{
			get
			{
				if (!_isComputed)
					computeStatistics();
				return _skew;
			}
		}

		public double Kurtosis
		{
			get
			{
				if (!_isComputed)
					computeStatistics();
				return _kurtosis;
			}
		}

		#endregion

		#region Data

		public void AddRange(IEnumerable<double> data)
		{
			_data.AddRange(data);
			_isComputed = false;
		}

		#endregion

		#region IStatistics Interface

		
		public double Mean
		{
			get
			{
				if (!_isComputed)
					computeStatistics();
				return _mean;
			}
		}

		
		public double Variance
		{
			get 
			{
				if (!_isComputed)
					computeStatistics();
				// Squares the cached deviation, so the variance also uses the n - 1 divisor.
				return _stdDev * _stdDev;
			}
		}
		#endregion

		#region IList<double> Interface

		public IEnumerator<double> GetEnumerator()
		{
			return _data.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// IndexOf, Contains and CopyTo only read the data, so they leave the cache valid.
		/// </summary>
		int IList<double>.IndexOf(double item)
		{
			return _data.IndexOf(item);
		}

		void IList<double>.Insert(int index, double item)
		{
			_data.Insert(index, item);
			_isComputed = false;
		}

		void IList<double>.RemoveAt(int index)
		{
			_data.RemoveAt(index);
			_isComputed = false;
		}

		public double this[int index]
		{
			get { return _data[index]; }
			set
			{
				_data[index] = value;
				_isComputed = false;
			}
		}

		public void Add(double dataPoint)
		{
			_data.Add(dataPoint);
			_isComputed = false;
		}

		public void Clear()
		{
			_data.Clear();
			_isComputed = false;
		}

		public bool Contains(double dataPoint)
		{
			return _data.Contains(dataPoint);
		}

		public void CopyTo(double[] array, int arrayIndex)
		{
			_data.CopyTo(array, arrayIndex);
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(double dataPoint)
		{
			if (_data.Remove(dataPoint))
			{
				_isComputed = false;
				return true;
			}

			return false;
		}

		#endregion

		#region Persistence

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("_count", _count);
			writer.WriteValue("_sum", _sum);
			writer.WriteValue("_mean", _mean);
			writer.WriteValue("_min", _min);
			writer.WriteValue("_max", _max);
			writer.WriteValue("_stdDev", _stdDev);
			writer.WriteValue("_skew", _skew);
			writer.WriteValue("_kurtosis", _kurtosis);
			writer.WriteValueCollection("_data", _data);
			writer.WriteValue("_isComputed", _isComputed);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			reader.ReadValue("_count", out _count);
			reader.ReadValue("_sum", out _sum);
			reader.ReadValue("_mean", out _mean);
			reader.ReadValue("_min", out _min);
			reader.ReadValue("_max", out _max);
			reader.ReadValue("_stdDev", out _stdDev);
			reader.ReadValue("_skew", out _skew);
			reader.ReadValue("_kurtosis", out _kurtosis);
			reader.ReadValueCollection("_data", _data);
			// Restoring the flag together with the cached values means an object restored with the
			// flag set returns its stored statistics without recomputing them.
			reader.ReadValue("_isComputed", ref _isComputed);
		}

		#endregion

		#region Members

		private int _count;
		private double _sum;
		private double _mean;
		private double _min;
		private double _max;
		private double _stdDev;
		private double _skew;
		private double _kurtosis;
		private List<double> _data;
		private bool _isComputed;

		#endregion
    }
}
