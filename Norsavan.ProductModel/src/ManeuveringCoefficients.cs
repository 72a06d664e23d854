/*
 * Holds hydrodynamic maneuvering coefficient tables for the surge, sway, roll and yaw motions,
 * plus a polynomial and a draught arm, and persists them through the framework's simple and
 * compound serializers. Each table has one row per Froude-number breakpoint held in the Fn array
 * and one column per Terms member. Evaluate picks a table by motion, gathers one term's column
 * across the breakpoints, and holds the end values or interpolates at the requested Froude number.
 * The property setters copy incoming arrays and raise change notifications, while deserialization
 * writes the fields directly.
 */
using System;
using FenleLio.Framework;
using FenleLio.Math;
using System.ComponentModel;
using System.Globalization;

namespace Norsavan.ProductModel
{
	public class ManeuveringCoefficients : PersistableBase, IManeuveringCoefficients
	{
		/// <summary>
		/// Set from the number of Terms members in the constructor. It gives the column count of
		/// every table and, times three, the number of values a serialized table must hold.
		/// </summary>
		[NoAutoInitialize]
		private int _termCount;
		/// <summary>
		/// Froude-number breakpoints. Row i of each coefficient table belongs to _fn[i], and
		/// Evaluate assumes they ascend.
		/// </summary>
		private double[] _fn;
		private double[,] _sur;
		private double[,] _swy;
		private double[,] _rol;
		private double[,] _yaw;
		/// <summary>
		/// Stored and serialized here but not used by Evaluate.
		/// </summary>
		private IPolynomial _fnResist;
		/// <summary>
		/// NaN until set or read from a serialized item.
		/// </summary>
		private double _draughtArm;

		/// <summary>
		/// Each member is a column index into the coefficient tables. The Description gives the
		/// term as a product of r, v, phi and delta, so a column can be read as a term's
		/// coefficient. Columns come from (int)term, so new members must keep the default
		/// consecutive values starting at zero.
		/// </summary>
		public enum Terms
		{
			[Description("Y Intercept")]
			INTRCPT,
			[Description("r")]
			R,
			[Description("r * |r|")]
			RAR,
			[Description("r^2")]
			R2,
			[Description("r^3")]
			R3,
			[Description("v")]
			V,
			[Description("v * |v|")]
			VAV,
			[Description("v ^ 2")]
			V2,
			[Description("v ^ 3")]
			V3,
			[Description("phi")]
			P,
			[Description("phi * |phi|")]
			PAP,
			[Description("phi ^ 2")]
			P2,
			[Description("phi ^ 3")]
			P3,
			[Description("delta")]
			D,
			[Description("delta ^ 2")]
			D2,
			[Description("delta ^ 3")]
			D3,
			[Description("r * v")]
			RV,
			[Description(" v ^ 2 * r")]
			V2R,
			[Description("r ^ 2 * v")]
			R2V,
			[Description("v^2 * r^2")]
			V2R2,
			[Description("r * |v|")]
			RAV,
			[Description("v * |r|")]
			VAR,
			[Description("phi * |r|")]
			PAR,
			[Description("r * |phi|")]
			RAP,
			[Description("phi * r^2")]
			PR2,
			[Description("r * phi^2")]
			RP2,
			[Description("phi * |v|")]
			PAV,
			[Description("v * |phi|")]
			VAP,
			[Description("phi * v^2")]
			PV2,
			[Description("v * phi^2")]
			VP2,
			[Description("r * delta")]
			RD,
			[Description("v * delta")]
			VD,
			[Description("delta * r^2")]
			DR2,
			[Description("delta * v^2")]
			DV2,
			[Description("r * delta^2")]
			RD2,
			[Description("v * delta^2")]
			VD2,
			[Description("delta * |r|")]
			DAR,
			[Description("delta * |v|")]
			DAV,
			[Description("r * |delta|")]
			RAD,
			[Description("v * |delta|")]
			VAD
		}

		public ManeuveringCoefficients()
			: base()
		{
			_termCount = Enum.GetValues(typeof(Terms)).Length;
			_fn = new double[3];
			_sur = new double[3, _termCount];
			_swy = new double[3, _termCount];
			_rol = new double[3, _termCount];
			_yaw = new double[3, _termCount];
			_fnResist = new Polynomial();
			_draughtArm = double.NaN;
		}

		/// <summary>
		/// Returns the coefficient of one term for one motion at Froude number fn. A table left
		/// null by a missing serialized item also ends in the ArgumentException below.
		/// </summary>
		public double Evaluate(MotionType motion, Terms term, double fn)
		{
			double[,] coefficients;
			switch (motion)
			{
				case MotionType.Surge:
					coefficients = _sur;
					break;
				case MotionType.Sway:
					coefficients = _swy;
					break;
				case MotionType.Roll:
					coefficients = _rol;
					break;
				case MotionType.Yaw:
					coefficients = _yaw;
					break;
				default:
					coefficients = null;
					break;
			}
			if (coefficients == null)
			{
				throw new ArgumentException("Mode of motion not found in maneuvering coefficients table.");
			}
			// One value per breakpoint, taken from column (int)term. For example, with Fn = {0.1,
			// 0.2, 0.3}, term VAV reads [0,6], [1,6] and [2,6].
			double[] coefs = new double[_fn.Length];
			for (int i = 0; i < _fn.Length; i++)
			{
				coefs[i] = coefficients[i, (int)term];
			}
			// Outside the breakpoint range the end value is held rather than extrapolated. With Fn
			// = {0.1, 0.2, 0.3}, fn = 0.35 returns the row-2 value and fn = 0.05 the row-0 value.
			if (fn > _fn[_fn.Length - 1])
			{
				return coefs[coefs.Length - 1];
			}
			else if (fn < _fn[0])
			{
				return coefs[0];
			}
			return ContinuousDistribution.FindInterpolate(_fn, coefs, fn);
		}

		public double[] Fn
		{
			// Returns the stored array itself, so changes made through it reach Evaluate without a
			// change notification.
			get { return _fn; }
			set
			{
				// Copies the input, so the caller's array can change later without affecting this
				// object.
				_fn = new double[value.Length];
				for (int i = 0; i < value.Length; i++)
				{
					_fn[i] = value[i];
				}
				RaiseNotifyPersistablePropertyChanged("Fn");
			}
		}

		public double[,] Sur
		{
			// As with Fn, the getter hands out the live table while the setter stores a copy. The
			// same holds for Swy, Rol and Yaw.
			get { return _sur; }
			set
			{
				int rows = value.GetLength(0);
				int cols = value.GetLength(1);
				_sur = new double[rows, cols];
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						_sur[i, j] = value[i, j];
					}

				}
				RaiseNotifyPersistablePropertyChanged("Sur");
			}
		}

		public double[,] Swy
		{
			get { return _swy; }
			set
			{
				int rows = value.GetLength(0);
				int cols = value.GetLength(1);
				_swy = new double[rows, cols];
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						_swy[i, j] = value[i, j];
					}

				}
				RaiseNotifyPersistablePropertyChanged("Swy");
			}
		}

		public double[,] Rol
		{
			get { return _rol; }
			set
			{
				int rows = value.GetLength(0);
				int cols = value.GetLength(1);
				_rol = new double[rows, cols];
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						_rol[i, j] = value[i, j];
					}

				}
				RaiseNotifyPersistablePropertyChanged("Rol");
			}
		}

		public double[,] Yaw
		{
			get { return _yaw; }
			set
			{
				int rows = value.GetLength(0);
				int cols = value.GetLength(1);
				_yaw = new double[rows, cols];
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						_yaw[i, j] = value[i, j];
					}

				}
				RaiseNotifyPersistablePropertyChanged("Yaw");
			}
		}

		public IPolynomial FnResist
		{
			get { return _fnResist; }
			set
			{
				// Builds a new Polynomial from the given coefficients instead of keeping the
				// caller's instance.
				_fnResist = new Polynomial(value.Coefficients);
				RaiseNotifyPersistablePropertyChanged("FnResist");
			}
		}

		public double DraughtArm
		{
			get { return _draughtArm; }
			set
			{
				_draughtArm = value;
				RaiseNotifyPersistablePropertyChanged("DraughtArm");
			}
		}

		/// <summary>
		/// Reads one table stored as a flat delimited list in row-major order: all _termCount
		/// values for breakpoint 0, then breakpoint 1, then breakpoint 2. With 40 terms, exactly
		/// 120 numbers are needed, and any other count throws. Returns null when the item is
		/// absent.
		/// </summary>
		private double[,] ReadCoefArray(IFenleLioSimpleTypeReader reader, string itemName)
		{
			double[,] coefList = null;
			string ln;
			if (reader.ReadValue(itemName, out ln))
			{
				coefList = new double[3, _termCount];
				string[] coefs = ln.Trim().Split(reader.ListDelimeterArray, StringSplitOptions.RemoveEmptyEntries);
				if (3 * _termCount != coefs.Length)
				{
					throw new ArgumentOutOfRangeException();
				}
				int c = 0;
				for (int i = 0; i < 3; i++)
				{
					for (int j = 0; j < _termCount; j++)
					{
						// Parses with the invariant culture so the decimal separator matches what
						// WriteCoefArray produced.
						coefList[i, j] = double.Parse(coefs[c++], System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}
			return coefList;
		}

		/// <summary>
		/// Writes the table in the same row-major order that ReadCoefArray expects, always assuming
		/// three rows and _termCount columns.
		/// </summary>
		private void WriteCoefArray(IFenleLioSimpleTypeWriter writer, string itemName, double[,] coefList)
		{
			string outString = string.Empty;
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < _termCount; j++)
				{
					// The "R" round-trip format lets double.Parse restore the exact same value on
					// reading.
					outString += string.Format(CultureInfo.InvariantCulture, "{0}{1}", coefList[i, j].ToString("R", CultureInfo.InvariantCulture), writer.ListDelimeter);
				}
			}
			// Removes the trailing delimiter left after the last value.
			writer.WriteValue(itemName, (outString.Trim(writer.ListDelimeterArray)));
		}

		#region IFenleLioSerializable Members

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			// Resets the breakpoints to three zeros first, so they stay zero when no Fn item is
			// present.
			this._fn = new double[3];
			string ln;
			if (reader.ReadValue("Fn", out ln))
			{
				string[] fns = ln.Trim().Split(reader.ListDelimeterArray, StringSplitOptions.RemoveEmptyEntries);
				// The Fn list must hold exactly three values, matching the three table rows.
				if (3 != fns.Length)
				{
					throw new ArgumentOutOfRangeException();
				}
				for (int i = 0; i < 3; i++)
				{
					_fn[i] = double.Parse(fns[i], System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			_sur = ReadCoefArray(reader, "SurgeCoef");
			_swy = ReadCoefArray(reader, "SwayCoef");
			_rol = ReadCoefArray(reader, "RollCoef");
			_yaw = ReadCoefArray(reader, "YawCoef");
			reader.ReadValue("DraughtArm", out _draughtArm);
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
			IFenleLioSerializable serializable;
			// Replaces the polynomial only when the created instance is an IPolynomial. Otherwise
			// the current one is kept.
			if (reader.ReadAndCreateInstance("FnResist", out serializable) && serializable is IPolynomial)
			{
				_fnResist = serializable as IPolynomial;
			}
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);

			string outFns = string.Empty;
			for (int i = 0; i < 3; i++)
			{
				// Uses the same round-trip format and trailing-delimiter trim as WriteCoefArray.
				outFns = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", outFns, _fn[i].ToString("R", CultureInfo.InvariantCulture), writer.ListDelimeter);
			}
			writer.WriteValue("Fn", (outFns.Trim(writer.ListDelimeterArray)));

			WriteCoefArray(writer, "SurgeCoef", _sur);
			WriteCoefArray(writer, "SwayCoef", _swy);
			WriteCoefArray(writer, "RollCoef", _rol);
			WriteCoefArray(writer, "YawCoef", _yaw);
			writer.WriteValue("DraughtArm", _draughtArm);
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			IPersistable persistable = _fnResist as IPersistable;
			writer.WriteSerializableInstance("FnResist", persistable);
		}

		#endregion
	}

}
