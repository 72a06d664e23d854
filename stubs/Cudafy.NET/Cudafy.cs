// A small stand-in for Cudafy.NET, written from the project's calls: the target settings and the
// types that kernel code written in C# names ([Cudafy], GThread, GMath). No GPU is reached.
using System;

namespace Cudafy
{
	/// <summary>Kind of device a kernel is meant for.</summary>
	public enum eGPUType
	{
		Emulator,
		Cuda,
		OpenCL
	}

	/// <summary>Language kernels are translated to.</summary>
	public enum eLanguage
	{
		Cuda,
		OpenCL
	}

	/// <summary>Device architecture.</summary>
	public enum eArchitecture
	{
		Unknown,
		Emulator,
		sm_20,
		sm_30,
		OpenCL
	}

	/// <summary>The chosen device kind and number.</summary>
	public static class CudafyModes
	{
		public static eGPUType Target { get; set; } = eGPUType.Cuda;

		public static int DeviceId { get; set; }
	}

	/// <summary>Marks a method to be translated into a device kernel.</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Struct | AttributeTargets.Field)]
	public sealed class CudafyAttribute : Attribute
	{
	}

	/// <summary>Translated kernels, ready to load on a device.</summary>
	public class CudafyModule
	{
	}

	/// <summary>A block or grid index in three dimensions.</summary>
	public struct dim3
	{
		public int x;
	}

	/// <summary>The running thread as kernel code sees it.</summary>
	public class GThread
	{
		public dim3 threadIdx { get; }

		public dim3 blockIdx { get; }

		public dim3 blockDim { get; }
	}

	/// <summary>Single precision maths for kernel code.</summary>
	public static class GMath
	{
		public static float Cos(float x)
		{
			return (float)Math.Cos(x);
		}

		public static float Sin(float x)
		{
			return (float)Math.Sin(x);
		}

		public static float Exp(float x)
		{
			return (float)Math.Exp(x);
		}
	}
}
