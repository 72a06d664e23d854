namespace FenleLio.Math
{
  /// <summary>
  /// This enumeration is used to indicate the rank of a tensor.
  /// A Rank0 tensor is a scalar. A Rank1 tensor is like a vector (N entries). A Rank2
  /// tensor is like a matrix (N x M entries). A Rank3 tensor (N x M x P entries) is
  /// an extension of a matrix into a 3D array. Rank4 tensors are used to represent
  /// elasticity tensors and other large arrays of information.
  /// </summary>
  public enum TensorRank
  { 
    /// <summary>
    /// Implicit values run 0 to 4, so each member's value equals its rank; inserting a member
    /// shifts them.
    /// </summary>
    Zero,  // scalar.
    One,   // vector or list.
    Two,   // matrix
    Three, // 3-d array
    Four   // 4-d array
  };
}
