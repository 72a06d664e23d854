// A small stand-in for Cloo, written from the project's calls: OpenCL platforms, contexts, buffers,
// programs, kernels and queues. No OpenCL platform is present: Platforms is empty and a context
// cannot be made, so callers take their CPU path.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cloo
{
	/// <summary>Raised when an OpenCL call fails.</summary>
	public class ComputeException : Exception
	{
		public ComputeException(string message)
			: base(message)
		{
		}
	}

	[Flags]
	public enum ComputeDeviceTypes : long
	{
		Default = 1 << 0,
		Cpu = 1 << 1,
		Gpu = 1 << 2,
		Accelerator = 1 << 3,
		All = 0xFFFFFFFF
	}

	[Flags]
	public enum ComputeMemoryFlags : long
	{
		None = 0,
		ReadWrite = 1 << 0,
		WriteOnly = 1 << 1,
		ReadOnly = 1 << 2,
		UseHostPointer = 1 << 3,
		AllocateHostPointer = 1 << 4,
		CopyHostPointer = 1 << 5
	}

	[Flags]
	public enum ComputeCommandQueueFlags : long
	{
		None = 0,
		OutOfOrderExecution = 1 << 0,
		Profiling = 1 << 1
	}

	public delegate void ComputeContextNotifier(string errorInfo, IntPtr clDataPtr, IntPtr clDataSize, IntPtr userDataPtr);

	public delegate void ComputeProgramBuildNotifier(IntPtr programHandle, IntPtr notifyDataPtr);

	/// <summary>An OpenCL platform (driver).</summary>
	public class ComputePlatform
	{
		private static readonly ReadOnlyCollection<ComputePlatform> _platforms =
			new ReadOnlyCollection<ComputePlatform>(new List<ComputePlatform>());

		private ComputePlatform()
		{
		}

		/// <summary>Platforms found on this machine: none.</summary>
		public static ReadOnlyCollection<ComputePlatform> Platforms
		{
			get { return _platforms; }
		}
	}

	/// <summary>An OpenCL device.</summary>
	public class ComputeDevice
	{
		private ComputeDevice()
		{
		}
	}

	/// <summary>Properties a context is made with.</summary>
	public class ComputeContextPropertyList
	{
		private readonly ComputePlatform _platform;

		public ComputeContextPropertyList(ComputePlatform platform)
		{
			_platform = platform;
		}
	}

	/// <summary>A context over the devices of a platform; none can be made here.</summary>
	public class ComputeContext
	{
		public ComputeContext(ComputeDeviceTypes deviceType, ComputeContextPropertyList properties, ComputeContextNotifier notify, IntPtr notifyDataPtr)
		{
			throw new ComputeException("No OpenCL platform or device is present.");
		}

		public ReadOnlyCollection<ComputeDevice> Devices { get; }
	}

	/// <summary>Device memory.</summary>
	public abstract class ComputeMemory : IDisposable
	{
		public void Dispose()
		{
		}
	}

	/// <summary>A typed buffer in device memory.</summary>
	public class ComputeBuffer<T> : ComputeMemory where T : struct
	{
		public ComputeBuffer(ComputeContext context, ComputeMemoryFlags flags, T[] data)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
		}
	}

	/// <summary>An OpenCL program built from source.</summary>
	public class ComputeProgram
	{
		public ComputeProgram(ComputeContext context, string source)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
		}

		public void Build(ICollection<ComputeDevice> devices, string options, ComputeProgramBuildNotifier notify, IntPtr notifyDataPtr)
		{
			throw new ComputeException("No OpenCL device is present to build on.");
		}

		public ComputeKernel CreateKernel(string functionName)
		{
			throw new ComputeException("No OpenCL program was built.");
		}
	}

	/// <summary>A kernel of a built program.</summary>
	public class ComputeKernel
	{
		private ComputeKernel()
		{
		}

		public void SetMemoryArgument(int index, ComputeMemory memObj)
		{
		}
	}

	/// <summary>An event raised by a queued command.</summary>
	public abstract class ComputeEventBase
	{
	}

	/// <summary>Events of queued commands, to wait on.</summary>
	public class ComputeEventList : List<ComputeEventBase>
	{
		/// <summary>Waits for every event in the list; all are complete here.</summary>
		public void Wait()
		{
		}
	}

	/// <summary>A command queue on one device.</summary>
	public class ComputeCommandQueue
	{
		public ComputeCommandQueue(ComputeContext context, ComputeDevice device, ComputeCommandQueueFlags properties)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
		}

		public void Execute(ComputeKernel kernel, long[] globalWorkOffset, long[] globalWorkSize, long[] localWorkSize, ICollection<ComputeEventBase> events)
		{
			throw new ComputeException("No OpenCL device is present to run on.");
		}

		public void ReadFromBuffer<T>(ComputeBuffer<T> source, ref T[] destination, bool blocking, IList<ComputeEventBase> events) where T : struct
		{
			throw new ComputeException("No OpenCL device is present to read from.");
		}
	}
}
