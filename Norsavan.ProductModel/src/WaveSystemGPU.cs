using System;
using System.Linq;

namespace Norsavan.ProductModel
{
	using System.Collections.Generic;
	using System.Globalization;

	using Cloo;

	using Cudafy;
	using Cudafy.Host;
	using Cudafy.Translator;

	using FenleLio.Geometry;

	/// <summary>
	/// <see cref="IGPUWaveSystem"/> implemented with Cloo (OpenCL) for GPGPU.
	/// </summary>
	public class ClooWaveSystem : IGPUWaveSystem
	{
		/// <summary>Number of wave components.</summary>
		private int _nWaves;

		/// <summary>Wave system being processed.</summary>
		private IWaveSystemExtended _waveSystem;

		/// <summary>GPU wave buffer, kept between runs to reduce unnecessary transfers.</summary>
		private ComputeBuffer<float> _wavesBuf;

		private ComputeContext _context;

		private ComputeProgram _program;

		private ComputeKernel _kernel;

		/// <summary>
		/// Placeholders are replaced as text before each build: {0} wave count, {1} gravity, {2}
		/// output level, {3} Wheeler flag. Each point owns 9 floats; x,y,z,t go in and are
		/// overwritten by the results.
		/// </summary>
		private string clProgramSource = @"
//#pragma OPENCL EXTENSION cl_khr_fp64: enable

kernel void Wave(
	global      read_only float* waves,
	global      read_only float* rampedA,
	global      float* data
) {
	int index = get_global_id(0);
	int resultIndex = index * 9;

	// local copy of xyzt
	float x = data[resultIndex];
	float y = data[resultIndex + 1];
	float z = data[resultIndex + 2];
	float t = data[resultIndex + 3];
	
	//initialize local result to 0 before summing
	float eta = 0;
	float phi = 0;
	float phiT = 0;
	float phiX = 0;
	float phiY = 0;
	float phiZ = 0;
	float phiTX = 0;
	float phiTY = 0;
	float phiTZ = 0;
	
	float arg;

	for (int i = 0; i < {0}; i++)
	{
		int iComp = 6 * i;
		//float a = waves[iComp];
		float a = rampedA[i];
		float omega = waves[iComp + 1];
		float k = waves[iComp + 2];
		float cosBeta = waves[iComp + 3];
		float sinBeta = waves[iComp + 4];
		float epsilon = waves[iComp + 5];

		arg = omega * t - k * (x * cosBeta + y * sinBeta) + epsilon;
		arg = cos(arg);
		eta += a * arg;
	}

	data[resultIndex] = eta;
	if ({2} == 0)
		return;

	float zPrime = z;
	if ({3})
		zPrime -= eta;
	

	for (int i = 0; i < {0}; i++)
	{
		int iComp = 6 * i;
		//float a = waves[iComp];
		float a = rampedA[i];
		float omega = waves[iComp + 1];
		float k = waves[iComp + 2];
		float cosBeta = waves[iComp + 3];
		float sinBeta = waves[iComp + 4];
		float epsilon = waves[iComp + 5];

		arg = omega * t - k * (x * cosBeta + y * sinBeta) + epsilon;

		float sinArg = sin(arg);
		float cosArg =  cos(arg);
		float aEkzPrime = a * exp(k * zPrime);

		phi -= (aEkzPrime / omega) * sinArg;
		phiT -= aEkzPrime * cosArg;

		if ({2} == 1)
			continue;

		float coeff = aEkzPrime * omega;
		cosArg *= coeff;
		sinArg *= coeff;
		phiX += cosArg * cosBeta;
		phiY += cosArg * sinBeta;
		phiZ -= sinArg;
			
		if ({2} == 2)
			continue;

		cosArg *= omega;
		sinArg *= omega;
		phiTX -= sinArg * cosBeta;
		phiTY -= sinArg * sinBeta;
		phiTZ -= cosArg;
	}  

	data[resultIndex] = eta;
	data[resultIndex + 1] = phi * {1};
	data[resultIndex + 2] = phiT * {1};
	data[resultIndex + 3] = phiX;
	data[resultIndex + 4] = phiY;
	data[resultIndex + 5] = phiZ;
	data[resultIndex + 6] = phiTX;
	data[resultIndex + 7] = phiTY;
	data[resultIndex + 8] = phiTZ;
}
";


		public ClooWaveSystem(IWaveSystemExtended waveSystem)
		{
			// The kernel only sums linear Airy components.
			if (waveSystem.WaveType != GravityWaveType.Linear)
				throw new ArgumentException("Cloo implemention is only valid for linear wave systems.");

			try
			{
				_waveSystem = waveSystem;
				_nWaves = _waveSystem.WaveComponents.Count;

				int platformCount = ComputePlatform.Platforms.Count;
				// The first platform and first device are always used.
				ComputeContextPropertyList cprops = new ComputeContextPropertyList(ComputePlatform.Platforms[0]);

				_context = new ComputeContext(ComputeDeviceTypes.All, cprops, null, IntPtr.Zero);

				float[] waves = new float[this._nWaves * 6];
				for (int i = 0; i < this._nWaves; i++)
				{
					IWaveComponent waveComp = this._waveSystem.WaveComponents[i];
					waves[i * 6] = (float)waveComp.A;
					waves[i * 6 + 1] = (float)waveComp.Omega;
					waves[i * 6 + 2] = (float)waveComp.K;
					waves[i * 6 + 3] = (float)waveComp.CosBeta;
					waves[i * 6 + 4] = (float)waveComp.SinBeta;
					waves[i * 6 + 5] = (float)waveComp.Phase;
				}

				// Base wave data are copied once here; only ramped amplitudes change per call and
				// slot 0 of this buffer is never read by the kernel.
				_wavesBuf = new ComputeBuffer<float>(_context, ComputeMemoryFlags.ReadOnly | ComputeMemoryFlags.CopyHostPointer, waves);
			}
			catch (Exception e)
			{
				Console.WriteLine("ClooWaveSystem constructor failed. " + e.Message);
				throw new InvalidOperationException("ClooWaveSystem constructor failed.\n" + e.Message, e);
			}
		}

		public FluidParticleState[] ParallelEvaluateAll(IList<double> rampedAmps, IList<Point3DVal> points, double time, WaveCalcOutput calcType)
		{
			if (rampedAmps.Count != _nWaves)
				throw new ArgumentException("Number of scale factors doesn't match number of wave components.");
			var nPoints = points.Count;
			var rampedWavesBuf = new float[_nWaves];	// these amplitudes are ramped at each time step

			// Nine floats per point: inputs in slots 0 to 3, overwritten by eta, phi, phiT, phiX,
			// phiY, phiZ, phiTX, phiTY, phiTZ.
			var gpuData = new float[nPoints * 9];    // x, y, z, t, eta, phi, phiX, phiY, phiZ


			// convert loadedWaves and loadedPoints to GPU-friendly arrays
			for (int i = 0; i < _nWaves; i++)
				rampedWavesBuf[i] = (float)rampedAmps[i];

			for (int i = 0; i < nPoints; i++)
			{
				Point3DVal P = points[i];
				int j = i * 9;
				gpuData[j] = (float)P.X;
				gpuData[j + 1] = (float)P.Y;
				gpuData[j + 2] = (float)P.Z;
				gpuData[j + 3] = (float)time;
			}

			ComputeBuffer<float> rampedWavesGPU = new ComputeBuffer<float>(_context, ComputeMemoryFlags.ReadOnly | ComputeMemoryFlags.CopyHostPointer, rampedWavesBuf);
			ComputeBuffer<float> pointsGPU = new ComputeBuffer<float>(_context, ComputeMemoryFlags.CopyHostPointer, gpuData);

			float grav = (float)_waveSystem.GravitationalConstant;
			// The wave count is baked into the source, so the program is rebuilt on every call.
			String clCode = clProgramSource.Replace("{0}", _nWaves.ToString());
			// Invariant culture keeps a decimal point in the generated source whatever the host
			// locale.
			clCode = clCode.Replace("{1}", grav.ToString(CultureInfo.InvariantCulture));
			clCode = clCode.Replace("{2}", ((int)calcType).ToString());


			switch (this._waveSystem.WheelerStretch)
			{
				case WheelerStretchingType.None:
					clCode = clCode.Replace("{3}", "false");
					break;
				case WheelerStretchingType.All:
					clCode = clCode.Replace("{3}", "true");
					break;
				case WheelerStretchingType.PressureOnly:
					throw new NotImplementedException("WheelerStretchingType.PressureOnly option not yet implemented in ClooWaveSystem.");
				default:
					clCode = clCode.Replace("{3}", "false");
					break;
			}


			_program = new ComputeProgram(_context, clCode);
			_program.Build(null, null, null, IntPtr.Zero);

			_kernel = _program.CreateKernel("Wave");
			_kernel.SetMemoryArgument(0, _wavesBuf);
			_kernel.SetMemoryArgument(1, rampedWavesGPU);
			_kernel.SetMemoryArgument(2, pointsGPU);

			// add a list to store the execution marker
			ComputeEventList events = new ComputeEventList();

			ComputeCommandQueue commands = new ComputeCommandQueue(
				_context,
				_context.Devices[0],
				ComputeCommandQueueFlags.None);
			// One work item per point; the read waits on the kernel event and is non-blocking, so
			// events.Wait is required before gpuData is used.
			commands.Execute(_kernel, null, new long[] { nPoints }, null, events);
			commands.ReadFromBuffer<float>(pointsGPU, ref gpuData, false, events);
			events.Wait();  // wait until reads are finished.  
			rampedWavesGPU.Dispose();
			pointsGPU.Dispose();

			var result = new FluidParticleState[nPoints];
			for (int i = 0; i < nPoints; i++)
			{
				int j = i * 9;
				double eta = gpuData[j];
				Point3DVal P = points[i];
				// Points above the local surface get only eta and zero pressure.
				if (P.Z <= eta)
				{

					// Pressure from slot 2 (g-scaled phiT) plus gZ, optionally plus half the
					// squared velocity terms, then times -rho.
					double pressure = gpuData[j + 2] + _waveSystem.GravitationalConstant * points[i].Z;
					if (_waveSystem.IncludeSecondOrderFKPressure)
						pressure += 0.5 * (
							gpuData[j + 3] * gpuData[j + 3] +
							gpuData[j + 4] * gpuData[j + 4] +
							gpuData[j + 5] * gpuData[j + 5]
						);
					pressure *= -_waveSystem.FluidMassDensity;

					// Uses phiZ from slot 5, so it is only meaningful when the output level filled
					// that slot.
					double accz = -_waveSystem.GravitationalConstant * gpuData[j + 5];

					result[i] = new FluidParticleState(
						P.X, P.Y, P.Z,       // x,y,z
						time,            // t
						eta, pressure,
						gpuData[j + 1], gpuData[j + 2], // phi, phiT
						gpuData[j + 3], gpuData[j + 4], gpuData[j + 5],  // phiX, phiY, phiZ
						gpuData[j + 6], gpuData[j + 7], gpuData[j + 8],  // phiTX, phiTY, phiTZ
						accz
						);
				}
				else
				{
					result[i] = new FluidParticleState(P.X, P.Y, P.Z, time, eta, 0);
				}
			}

			return result;
		}

		public void CleanUp()
		{
			this._wavesBuf.Dispose();
		}

		public GPUWaveType GPUType => GPUWaveType.Cloo;
	}

	/// <summary>
	/// GPU Wave calculator based on C#-as-CUDA
	/// </summary>
	public class CudafyWaveSystem : IGPUWaveSystem
	{
		/// <summary>Acceleration due to gravity</summary>
		private float _g;

		/// <summary>Number of wave components.</summary>
		private int _nWaves;

		/// <summary>Wave system being processed.</summary>
		private LinearWaveSystem _waveSystem;

		/// <summary>Threads per block for execution launch.</summary>
		private const int _THREADS = 128;

		/// <summary>GPU computation target</summary>
		private GPGPU _gpu;

		/// <summary>GPU wave buffer, kept between runs to reduce unnecessary transfers.</summary>
		private float[] _wavesBuf;

		/// <summary>
		/// Initializes a new instance of the <see cref="CudafyWaveSystem"/> class.
		/// </summary>
		/// <param name="waveSystem">
		/// The wave System.
		/// </param>
		/// <exception cref="ArgumentException">
		/// Argument <paramref name="waveSystem"/> is not a Linear wave system.
		/// </exception>
		/// <exception cref="InvalidOperationException"></exception>
		public CudafyWaveSystem(LinearWaveSystem waveSystem, GPUWaveType gpuType)
		{
			if (waveSystem.WaveType != GravityWaveType.Linear)
				throw new ArgumentException("Cudafy implemention is only valid for linear wave systems.");
			try
			{
				_g = (float)waveSystem.GravitationalConstant;
				_waveSystem = waveSystem;
				_nWaves = _waveSystem.WaveComponents.Count;
				// The returned count is discarded.
				CudafyHost.GetDeviceCount(CudafyModes.Target);

				if (gpuType == GPUWaveType.Cuda)
				{
					CudafyModes.Target = eGPUType.Cuda;
					CudafyModes.DeviceId = 0;
				}
				else if (gpuType == GPUWaveType.OpenCL0)
				{
					CudafyModes.Target = eGPUType.OpenCL;
					CudafyModes.DeviceId = 0;
				}
				else if (gpuType == GPUWaveType.OpenCL1)
				{
					CudafyModes.Target = eGPUType.OpenCL;
					CudafyModes.DeviceId = 1;
				}
				else
				{
					throw new NotImplementedException("Unsupported GPU Type");
				}

				// The kernel language must match the chosen target before translation.
				CudafyTranslator.Language = CudafyModes.Target == eGPUType.OpenCL ? eLanguage.OpenCL : eLanguage.Cuda;

				this._gpu = CudafyHost.GetDevice(CudafyModes.Target, CudafyModes.DeviceId);
				// Translates the [Cudafy] methods of the calling type, including CudaWavesKernel.
				CudafyModule km = CudafyTranslator.Cudafy();
				this._gpu.LoadModule(km, true);

				this._gpu.GetArchitecture();

				float[] waves = new float[this._nWaves * 6];
				for (int i = 0; i < this._nWaves; i++)
				{
					IWaveComponent waveComp = this._waveSystem.WaveComponents[i];
					waves[i * 6] = (float)waveComp.A;
					waves[i * 6 + 1] = (float)waveComp.Omega;
					waves[i * 6 + 2] = (float)waveComp.K;
					waves[i * 6 + 3] = (float)waveComp.CosBeta;
					waves[i * 6 + 4] = (float)waveComp.SinBeta;
					waves[i * 6 + 5] = (float)waveComp.Phase;
				}

				this._wavesBuf = this._gpu.Allocate(waves);
				this._gpu.CopyToDevice(waves, this._wavesBuf);
			}
			catch (Exception e)
			{
				Console.WriteLine("CudafyWaveSystem constructor failed. " + e.Message);
				throw new InvalidOperationException("CudafyWaveSystem constructor failed.\n" + e.Message, e);
			}
		}

		/// <summary>
		/// Evaluates the wave system in parallel on each of the (x,y,z,t) triples in <paramref name="points"/> array.
		/// </summary>
		/// <param name="rampedAmps">Factors to ramp A of each wave component. Array should contain same number
		/// of values as waveSystem does <see cref="IWaveSystem.WaveComponents"/>.</param>
		/// <param name="points">
		/// Points to compute wave elevation and other parameters.
		/// </param>
		/// <param name="time">Time to evaluate points, which includes time of first point in array.</param>
		/// <returns>
		/// <see cref="FluidParticleState"/> values, including eta. 
		/// Each returned eta value corresponds to one of the 
		/// <paramref name="points"/>.<see cref="Point3DVal.Z"/> values.
		/// </returns>
		/// <exception cref="ArgumentException"><paramref name="rampedAmps"/> count doesn't match waveSystem WaveComponents count</exception>
		public FluidParticleState[] ParallelEvaluateAll(IList<double> rampedAmps, IList<Point3DVal> points, double time, WaveCalcOutput calcType)
		{
			if (rampedAmps.Count != _nWaves)
				throw new ArgumentException("Number of scale factors doesn't match number of wave components.");
			int nPoints = points.Count;
			// Ceiling division: 300 points at 128 threads gives 3 blocks; threads past nPoints are
			// guarded in the kernel.
			int blocksPerGrid = (nPoints + _THREADS - 1) / _THREADS;
			float[] rampedWavesBuf = new float[_nWaves];    // these amplitudes are ramped at each time step

			float[] gpuData = new float[nPoints * 9];    // x, y, z, t, eta, phi, phiX, phiY, phiZ

			int i;

			// convert loadedWaves and loadedPoints to GPU-friendly arrays
			for (i = 0; i < _nWaves; i++)
				rampedWavesBuf[i] = (float)rampedAmps[i];

			int j;
			Point3DVal P;
			int k;
			for (j = 0; j < nPoints; j++)
			{
				P = points[j];
				k = j * 9;
				gpuData[k] = (float)P.X;
				gpuData[k + 1] = (float)P.Y;
				gpuData[k + 2] = (float)P.Z;
				gpuData[k + 3] = (float)time;
			}

			float[] rampedWavesGPU = this._gpu.Allocate(rampedWavesBuf);
			float[] pointsGPU = this._gpu.Allocate(gpuData);

			this._gpu.CopyToDevice(rampedWavesBuf, rampedWavesGPU);
			this._gpu.CopyToDevice(gpuData, pointsGPU);

			int wheeler;
			switch (this._waveSystem.WheelerStretch)
			{
				case WheelerStretchingType.None:
					wheeler = 0;
					break;
				case WheelerStretchingType.All:
					wheeler = 1;
					break;
				case WheelerStretchingType.PressureOnly:
					throw new NotImplementedException("WheelerStretchingType.PressureOnly option not yet implemented in CudafyWaveSystem.");
				default:
					wheeler = 0;
					break;
			}

			this._gpu.Launch(
				blocksPerGrid,
				_THREADS,
				"CudaWavesKernel",
				nPoints,
				_nWaves,
				_g,
				(int)calcType,
				wheeler,
				this._wavesBuf,
				rampedWavesGPU,
				pointsGPU
			);

			this._gpu.Synchronize();
			this._gpu.CopyFromDevice(pointsGPU, gpuData);
			this._gpu.Free(rampedWavesGPU);
			this._gpu.Free(pointsGPU);

			var result = new FluidParticleState[nPoints];
			for (i = 0; i < nPoints; i++)
			{
				j = i * 9;
				double eta = gpuData[j];
				P = points[i];
				if (P.Z <= eta)
				{
					// _g is the float copy of gravity, so results can differ slightly from the
					// Cloo path, which uses the double value here.
					double pressure = gpuData[j + 2] + _g * points[i].Z;
					if (_waveSystem.IncludeSecondOrderFKPressure)
						pressure += 0.5 * (
							gpuData[j + 3] * gpuData[j + 3]
							+ gpuData[j + 4] * gpuData[j + 4]
							+ gpuData[j + 5] * gpuData[j + 5]
					   );
					pressure *= -_waveSystem.FluidMassDensity;

					double accz = -_g * gpuData[j + 5];

					result[i] = new FluidParticleState(
						P.X, P.Y, P.Z,       // x,y,z
						time,            // t
						gpuData[j],      // eta
						pressure,
						gpuData[j + 1], gpuData[j + 2], // phi, phiT
						gpuData[j + 3], gpuData[j + 4], gpuData[j + 5],  // phiX, phiY, phiZ
						gpuData[j + 6], gpuData[j + 7], gpuData[j + 8],  // phiTX, phiTY, phiTZ
						accz
						);
				}
				else
				{
					result[i] = new FluidParticleState(P.X, P.Y, P.Z, time, eta, 0);
				}
			}

			return result;
		}

		public void CleanUp()
		{
			this._gpu.Free(this._wavesBuf);
		}

		public GPUWaveType GPUType => GPUWaveType.Cuda;

		/// <summary>
		/// Linear versions of Cudafy wave system parallelized on Cuda.
		/// </summary>
		[Cudafy]
		public static void CudaWavesKernel(
			GThread thread,
			int nPoints,
			int nWaves,
			float grav,
			int calcType,
			int wheeler,
			float[] waves,  //const
			float[] rampedA,
			float[] data
			)
		{
			int index = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
			if (index >= nPoints)
				return;
			int resultIndex = index * 9;

			// local copy of xyzt
			float x = data[resultIndex];
			float y = data[resultIndex + 1];
			float z = data[resultIndex + 2];
			float t = data[resultIndex + 3];

			//initialize local result to 0 before summing
			float eta = 0, phi = 0, phiT = 0, phiX = 0, phiY = 0, phiZ = 0, phiTX = 0, phiTY = 0, phiTZ = 0;

			float arg;

			// Surplus threads in the last block have already returned before any reads or
			// writes.
			if (index < nPoints)
			{
				for (int i = 0; i < nWaves; i++)
				{
					int iComp = 6 * i;
					float a = rampedA[i];
					float omega = waves[iComp + 1];
					float k = waves[iComp + 2];
					float cosBeta = waves[iComp + 3];
					float sinBeta = waves[iComp + 4];
					float epsilon = waves[iComp + 5];

					arg = omega * t - k * (x * cosBeta + y * sinBeta) + epsilon;
					arg = GMath.Cos(arg);
					eta += a * arg;
				}
				data[resultIndex] = eta;
				// Output level 0 returns with only eta written; slots 1 to 8 keep the input
				// coordinates and time.
				if (calcType == 0)
					return;

				float zPrime = z;
				if (wheeler == 1)
					zPrime -= eta;

				for (int i = 0; i < nWaves; i++)
				{
					int iComp = 6 * i;
					float a = rampedA[i];
					float omega = waves[iComp + 1];
					float k = waves[iComp + 2];
					float cosBeta = waves[iComp + 3];
					float sinBeta = waves[iComp + 4];
					float epsilon = waves[iComp + 5];

					arg = omega * t - k * (x * cosBeta + y * sinBeta) + epsilon;

					float sinArg = GMath.Sin(arg);
					float cosArg = GMath.Cos(arg);
					float aEkzPrime = a * GMath.Exp(k * zPrime);

					phi -= (aEkzPrime / omega) * sinArg;
					phiT -= aEkzPrime * cosArg;

					if (calcType == 1)
						continue;

					float coeff = aEkzPrime * omega;
					cosArg *= coeff;
					sinArg *= coeff;
					phiX += cosArg * cosBeta;
					phiY += cosArg * sinBeta;
					phiZ -= sinArg;

					if (calcType == 2)
						continue;

					cosArg *= omega;
					sinArg *= omega;
					phiTX -= sinArg * cosBeta;
					phiTY -= sinArg * sinBeta;
					phiTZ -= cosArg;

				}

			}

			// Reached by threads with output level above 0; only phi and phiT are scaled by
			// gravity.
			data[resultIndex + 1] = phi * grav;
			data[resultIndex + 2] = phiT * grav;
			data[resultIndex + 3] = phiX;
			data[resultIndex + 4] = phiY;
			data[resultIndex + 5] = phiZ;
			data[resultIndex + 6] = phiTX;
			data[resultIndex + 7] = phiTY;
			data[resultIndex + 8] = phiTZ;
		}
	}
}
