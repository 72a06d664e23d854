using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using FenleLio.Framework.Business;

namespace FenleLio.Framework.Client
{
  /// <summary>
  /// This class models a CommandArgument whose Value is an <see cref="T:System.Int32"/>. 
  /// </summary>
  [CLSCompliant(true)]
  public class IntegerCommandArgument : CommandArgumentBase<Int32>
  {
    /// <summary>
    /// This constructor creates a IntegerCommandArgument having empty Name and Prompt 
    /// properities, and a default value of 0.
    /// </summary>
    public IntegerCommandArgument()
    {
    }

    /// <summary>
    /// This constructor creates a IntegerCommandArgument for the given name and 
    /// prompt.  The 
    /// Value and Default for this  argument will be set to 0.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    public IntegerCommandArgument( string name, string prompt )
      : base( name, prompt )
    {
    }

    /// <summary>
    /// This constructor creates an IntegerCommandArgument for the given name, prompt, 
    /// and default value. The Value for this argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValue">The default value for this argument.</param>
    public IntegerCommandArgument( string name, string prompt, int defaultValue )
      : base( name, prompt, defaultValue )
    {
    }

    /// <summary>
    /// This constructor creates an IntegerCommandArgument for the given name, prompt, 
    /// and default value. Additionally the argument is decorated with annotation 
    /// attributes described by the given enumeration of Attribute instances. 
    /// The Value for this 
    /// argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValue">The default value for this argument.</param>
    /// <param name="attributes">An enumeration of zero or more Attribute instances 
    /// describing characteristics of this argument.</param>
    public IntegerCommandArgument( string name, string prompt, int defaultValue,
                                  IEnumerable<Attribute> attributes )
      : base( name, prompt, defaultValue, attributes )
    {
    }
  }

  /// <summary>
  /// This class models a CommandArgument where the Value is a collection of 
  /// <typeparamref name="T"/> objects. 
  /// </summary>
  /// <typeparam name="T">Any arbitrary, user-defined class.</typeparam>
  [CLSCompliant(false)]
  public class ObjectCollectionCommandArgument<T> : CollectionCommandArgumentBase<T>
  {
    /// <summary>
    /// This constructor creates a ObjectCollectionCommandArgument having empty Name 
    /// and Prompt 
    /// properities, a default minimum count of 1, a default maximum count of 1,  
    /// and the 
    /// Value for this  argument is only set via the ParseValue method.
    /// </summary>
    public ObjectCollectionCommandArgument()
    {
    }

    /// <summary>
    /// This constructor creates a ObjectCollectionCommandArgument for the given name and 
    /// prompt.  The default minimum count of 1, a default maximum count of 1,  and the 
    /// Value for this  argument is only set via the ParseValue method.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    public ObjectCollectionCommandArgument( string name, string prompt )
      : base( name, prompt )
    {
    }

    /// <summary>
    /// This constructor creates a ObjectCollectionCommandArgument for the given name, 
    /// prompt, 
    /// minimum count and maximum count.  The Value for this  argument is only set via 
    /// the ParseValue method.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="minCount"> The minimum number of user-provided values 
    /// that must be specified by the user.</param> 
    /// <param name="maxCount"> The maximum number of user-provided values 
    /// that can be specified by the user.</param>
    public ObjectCollectionCommandArgument( string name, string prompt, int minCount, int maxCount )
      : base( name, prompt, minCount, maxCount )
    {
    }

    /// <summary>
    /// This constructor creates an ObjectCollectionCommandArgument for the given name, 
    /// prompt, and default values. At this time, the Minimum and Maximum count are ignored.
    /// The Value for this 
    /// argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    public ObjectCollectionCommandArgument( string name, string prompt,
                                            IEnumerable<T> defaultValues )
      : base( name, prompt, defaultValues )
    {
    }

    /// <summary>
    /// This constructor creates an ObjectCollectionCommandArgument for the given name, 
    /// prompt, 
    /// default values, minimum and maximum count. The Value for this argument will be 
    /// the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="minCount"> The minimum number of user-provided values 
    /// that must be specified by the user.</param> 
    /// <param name="maxCount"> The maximum number of user-provided values 
    /// that can be specified by the user.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    public ObjectCollectionCommandArgument( string name, string prompt, int minCount, int maxCount,
                                            IEnumerable<T> defaultValues )
      : base( name, prompt, minCount, maxCount, defaultValues )
    {
    }

    /// <summary>
    /// This constructor creates an ObjectCollectionCommandArgument for the given name, 
    /// prompt, 
    /// default values.  Additionally the argument is decorated with annotation 
    /// attributes described by the given enumeration of Attribute instances. 
    /// The Value for this argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    /// <param name="attributes">An enumeration of zero or more Attribute instances 
    /// describing characteristics of this argument.</param>
    public ObjectCollectionCommandArgument( string name, string prompt,
                                            IEnumerable<T> defaultValues,
                                            IEnumerable<Attribute> attributes )
      : base( name, prompt, defaultValues, attributes )
    {
    }

    /// <summary>
    /// This constructor creates an ObjectCollectionCommandArgument for the given name, 
    /// prompt, 
    /// default values, minimum and maximum count.  Additionally the argument is 
    /// decorated with annotation 
    /// attributes described by the given enumeration of Attribute instances. 
    /// The Value for this argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="minCount"> The minimum number of user-provided values 
    /// that must be specified by the user.</param> 
    /// <param name="maxCount"> The maximum number of user-provided values 
    /// that can be specified by the user.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    /// <param name="attributes">An enumeration of zero or more Attribute instances 
    /// describing characteristics of this argument.</param>
    public ObjectCollectionCommandArgument( string name, string prompt, int minCount, int maxCount,
                                            IEnumerable<T> defaultValues,
                                            IEnumerable<Attribute> attributes )
      : base( name, prompt, minCount, maxCount, defaultValues, attributes )
    {
    }
  }

  /// <summary>
  /// This class models a CommandArgument whose Value is a member of an arbitrary 
  /// user-defined class. This class is not an array or a collection.
  /// </summary>
  /// <typeparam name="T">Any arbitrary, user-defined class.</typeparam>
  [CLSCompliant( false )]
  public class ObjectCommandArgument<T> : CommandArgumentBase<T>
  {
    /// <summary>
    /// This constructor creates a ObjectCommandArgument having empty Name and Prompt 
    /// properities, with a null default value and a null  Value.
    /// </summary>
    public ObjectCommandArgument()
    {
    }

    /// <summary>
    /// This constructor creates a ObjectCommandArgument for the given name and prompt.  
    /// The 
    /// Value and Default for this  argument will be set to null.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    public ObjectCommandArgument( string name, string prompt )
      : base( name, prompt )
    {
    }

    /// <summary>
    /// This constructor creates an ObjectCommandArgument for the given name, prompt, 
    /// and default value. The Value for this argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValue">The default value for this argument.</param>
    public ObjectCommandArgument( string name, string prompt, T defaultValue )
      : base( name, prompt, defaultValue )
    {
      // Null values are accepted only when the argument was built with a null default. Passing a
      // non-null default makes null an invalid value from then on.
      _isNullAllowed = ( defaultValue == null );
    }

    /// <summary>
    /// This constructor creates an ObjectCommandArgument for the given name, prompt, 
    /// and default value. Additionally the argument is decorated with annotation 
    /// attributes described by the given enumeration of Attribute instances. 
    /// The Value for this 
    /// argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValue">The default value for this argument.</param>
    /// <param name="attributes">An enumeration of zero or more Attribute instances 
    /// describing characteristics of this argument.</param>
    public ObjectCommandArgument( string name, string prompt, T defaultValue,
                                  IEnumerable<Attribute> attributes )
      : base( name, prompt, defaultValue, attributes )
    {
      // This applies the same rule as the three-argument constructor: null is allowed exactly when
      // the given default is null.
      _isNullAllowed = ( defaultValue == null );
    }
  }

  /// <summary>
  /// This class models a CommandArgument where the Value is a collection of 
  /// <see cref="T:System.String"/> objects. 
  /// </summary>  
  [CLSCompliant( true )]
  public class StringCollectionCommandArgument : CollectionCommandArgumentBase<string>
  {
    /// <summary>
    /// This constructor creates a StringCollectionCommandArgument having empty Name 
    /// and Prompt 
    /// properities, a default minimum count of 1, a default maximum count of 1,  
    /// and the 
    /// Value for this  argument is only set via the ParseValue method.
    /// </summary>
    public StringCollectionCommandArgument()
    {
    }

    /// <summary>
    /// This constructor creates a StringCollectionCommandArgument for the given name and 
    /// prompt.  The default minimum count of 1, a default maximum count of 1,  and the 
    /// Value for this  argument is only set via the ParseValue method.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    public StringCollectionCommandArgument( string name, string prompt )
      : base( name, prompt )
    {
    }

    /// <summary>
    /// This constructor creates a StringCollectionCommandArgument for the given name, 
    /// prompt, 
    /// minimum count and maximum count.  The Value for this  argument is only set via 
    /// the ParseValue method.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="minCount"> The minimum number of user-provided values 
    /// that must be specified by the user.</param> 
    /// <param name="maxCount"> The maximum number of user-provided values 
    /// that can be specified by the user.</param>
    public StringCollectionCommandArgument( string name, string prompt, int minCount, int maxCount )
      : base( name, prompt, minCount, maxCount )
    {
    }

    /// <summary>
    /// This constructor creates an StringCollectionCommandArgument for the given name, 
    /// prompt, and default values. At this time, the Minimum and Maximum count are ignored.
    /// The Value for this 
    /// argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    public StringCollectionCommandArgument( string name, string prompt,
                                            IEnumerable<string> defaultValues )
      : base( name, prompt, defaultValues )
    {
    }

    /// <summary>
    /// This constructor creates an StringCollectionCommandArgument for the given name, 
    /// prompt, 
    /// default values, minimum and maximum count. The Value for this argument will be 
    /// the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="minCount"> The minimum number of user-provided values 
    /// that must be specified by the user.</param> 
    /// <param name="maxCount"> The maximum number of user-provided values 
    /// that can be specified by the user.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    public StringCollectionCommandArgument( string name, string prompt, int minCount, int maxCount,
                                            IEnumerable<string> defaultValues )
      : base( name, prompt, minCount, maxCount, defaultValues )
    {
    }

    /// <summary>
    /// This constructor creates an StringCollectionCommandArgument for the given name, 
    /// prompt, 
    /// default values.  Additionally the argument is decorated with annotation 
    /// attributes described by the given enumeration of Attribute instances. 
    /// The Value for this argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    /// <param name="attributes">An enumeration of zero or more Attribute instances 
    /// describing characteristics of this argument.</param>
    public StringCollectionCommandArgument( string name, string prompt,
                                            IEnumerable<string> defaultValues,
                                            IEnumerable<Attribute> attributes )
      : base( name, prompt, defaultValues, attributes )
    {
    }

    /// <summary>
    /// This constructor creates an StringCollectionCommandArgument for the given name, 
    /// prompt, 
    /// default values, minimum and maximum count.  Additionally the argument is 
    /// decorated with annotation 
    /// attributes described by the given enumeration of Attribute instances. 
    /// The Value for this argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="minCount"> The minimum number of user-provided values 
    /// that must be specified by the user.</param> 
    /// <param name="maxCount"> The maximum number of user-provided values 
    /// that can be specified by the user.</param>
    /// <param name="defaultValues">An enumeration of zero or more values of this class.</param>
    /// <param name="attributes">An enumeration of zero or more Attribute instances 
    /// describing characteristics of this argument.</param>
    public StringCollectionCommandArgument( string name, string prompt, int minCount, int maxCount,
                                            IEnumerable<string> defaultValues,
                                            IEnumerable<Attribute> attributes )
      : base( name, prompt, minCount, maxCount, defaultValues, attributes )
    {
    }
  }

  /// <summary>
  /// This class models a CommandArgument whose Value is a System.String. 
  /// </summary>
  [CLSCompliant( true )]
  public class StringCommandArgument : CommandArgumentBase<String>
  {
    /// <summary>
    /// This constructor creates a StringCommandArgument having empty Name and Prompt 
    /// properities, with a null  default value and a null  Value.
    /// </summary>
    public StringCommandArgument()
    {
    }

    /// <summary>
    /// This constructor creates a StringCommandArgument for the given name and prompt.  
    /// The 
    /// Value and Default for this  argument will be set to null.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    public StringCommandArgument( string name, string prompt )
      : base( name, prompt )
    {
    }

    /// <summary>
    /// This constructor creates an StringCommandArgument for the given name, prompt, 
    /// and default value. The Value for this argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValue">The default value for this argument.</param>
    public StringCommandArgument( string name, string prompt, 
                                  string defaultValue )
      : base( name, prompt, defaultValue )
    {
    }

    /// <summary>
    /// This constructor creates an StringCommandArgument for the given name, prompt, 
    /// and default value. Additionally the argument is decorated with annotation 
    /// attributes described by the given enumeration of Attribute instances. 
    /// The Value for this 
    /// argument will be the same as the Default.
    /// </summary>
    /// <param name="name">Name of this argument.</param>
    /// <param name="prompt">The prompt to be used when this argument is being 
    /// specified as part of a command.</param>
    /// <param name="defaultValue">The default value for this argument.</param>
    /// <param name="attributes">An enumeration of zero or more Attribute instances 
    /// describing characteristics of this argument.</param>
    public StringCommandArgument( string name, string prompt, 
                                  string defaultValue,
                                  IEnumerable<Attribute> attributes )
      : base( name, prompt, defaultValue, attributes )
    {
    }
  }
}
