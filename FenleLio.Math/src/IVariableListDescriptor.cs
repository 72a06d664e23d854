using System;
using System.Collections.Generic;

using ProtoBuf;
using System.Diagnostics.CodeAnalysis;
using FenleLio.Framework;

namespace FenleLio.Math
{
  /// <summary>
  /// List descriptors are used to describe lists. For example a spectrum, or
  /// a domain of pressure or frequency.
  /// </summary>
  /// <remarks>
  /// The list of names are used to denote the axis of a list. For example,
  /// if the users is describing a time-domain list of accelerations, the
  /// user would set the ItemNames property to be "Acceleration".
  /// 
  /// If the user is describing a power-spectral density for a three-axis accelerometer
  /// then the user would set this property to be "X", "Y", "Z" to label the domain. And the
  /// Min and Max properties of the IExtent1d, property could be used to store the minimum
  /// and maximum power-spectral densities for each axis.
  /// </remarks>
  public interface IVariableListDescriptor : IVariableDescriptor
  {
    /// <summary>
    /// This property is used to describe the individual list items. As such the
    /// list of ItemNames.Count should equal the length of the list of values.
    /// </summary>
    IList<string> ItemNames { get; set; }
  }
}
