using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Interface to a time-stamped history of state information (that is list of
	/// measured states ordered by measurement time).
	/// </summary>
	public interface ITimeHistory : IHistory
	{
		/// <summary>
		/// Convert a single element of the records in each <see cref="IRecord{T}"/>
		/// of the history to a <see cref="TimeSeries"/> object.
		/// </summary>
		/// <param name="index">The index of the element to convert.</param>
		/// <returns>A <see cref="TimeSeries"/> object containing the indexth element
		///   of all the history items.</returns>
		/// <exception cref="ArgumentOutOfRangeException">If there aren't any
		///   elements in the history or index is negative.</exception>
		TimeSeries ConvertToTimeSeries(int index);

		/// <summary>
		/// Convert all elements of the records in each <see cref="IRecord{T}"/>
		/// in the <see cref="IHistory"/> to <see cref="TimeSeries"/> objects.
		/// </summary>
		/// <returns>A collection of <see cref="TimeSeries"/> items.</returns>
		ICollection<TimeSeries> ConvertAllToTimeSeries();
	}
}
