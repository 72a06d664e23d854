/*
 * Declares a subclass that adds only a parameterless constructor to ContinuousDistributionComplex.
 */
using System;
using Troschuetz.Random;
using FenleLio.Framework;

namespace FenleLio.Math
{
   public class TransferFunction : ContinuousDistributionComplex
   {
      public TransferFunction() { }
   }
}
