// A small stand-in for Cudafy.NET, written from the project's calls: the host side. It finds no
// device, so GetDeviceCount is 0 and GetDevice throws, and callers take their CPU path.
using System;

namespace Cudafy.Host
{
	/// <summary>Raised when the host cannot give the device asked for.</summary>
	public class CudafyHostException : Exception
	{
		public CudafyHostException(string message)
			: base(message)
		{
		}
	}

	/// <summary>Finds devices of a kind.</summary>
	public static class CudafyHost
	{
		/// <summary>Number of devices of the kind: none here.</summary>
		public static int GetDeviceCount(eGPUType type)
		{
			return 0;
		}

		/// <summary>The device of the kind and number; throws, as no device is present.</summary>
		public static GPGPU GetDevice(eGPUType type, int deviceId)
		{
			throw new CudafyHostException(string.Format("No {0} device {1} is present.", type, deviceId));
		}
	}

	/// <summary>A device: memory, module loading and kernel launches.</summary>
	public abstract class GPGPU
	{
		public abstract void LoadModule(CudafyModule module, bool unload = true);

		public abstract eArchitecture GetArchitecture();

		public abstract T[] Allocate<T>(T[] hostArray);

		public abstract void CopyToDevice<T>(T[] hostArray, T[] devArray);

		public abstract void CopyFromDevice<T>(T[] devArray, T[] hostArray);

		public abstract void Launch(int gridSize, int blockSize, string methodName, params object[] arguments);

		public abstract void Synchronize();

		public abstract void Free(object devArray);
	}
}
