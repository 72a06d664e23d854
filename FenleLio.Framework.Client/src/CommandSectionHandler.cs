/*
 * Reads a configuration section that describes interactive agents and commands, creates each one
 * from its assembly and type names, and returns the commands keyed by their configured key. Create
 * first handles Import elements by loading each file as XML and passing its root back into Create
 * on the same instance, so imported agents and commands collect in the same _agents and _commands
 * fields. Agents are built before commands because an argument can refer to an agent by key. Any
 * failure to create an agent or command is published, and only that entry is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;

using FenleLio.Framework.Utilities;
using System.Runtime.Remoting;

namespace FenleLio.Framework.Client
{
  //===========================================================================
  /// <summary>
  ///    A class to be used for configuration file section processing.
  /// </summary>  
  //===========================================================================
  [CLSCompliant(false)]
  public class CommandSectionHandler : IConfigurationSectionHandler
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public CommandSectionHandler()
    {
      // These collections last as long as the handler and are shared by the recursive Create calls
      // made for imports.
      _commands = new Dictionary<string, ICommand>();
      _agents = new Hashtable();
      _exceptionManager = ExceptionManager.Singleton;
    }

    // IConfigurationSectionHandler members
    //-------------------------------------------------------------------------
    /// <summary>
    /// Builds the agents and commands described by the configuration section,
    /// including those found in imported files.
    /// </summary>
    /// <param name="parent">Presently not used.</param>
    /// <param name="configContext">Presently not used.</param>
    /// <param name="section">The &lt;commands /> XmlNode that contains the configuration
    /// information to be handled. Provides direct access to the XML contents of the 
    /// configuration section.</param>
    /// <returns>The dictionary of commands keyed by their configured key.</returns>
    //-------------------------------------------------------------------------
    public Object Create( object parent, object configContext, XmlNode section )
    {
      XmlNodeList imports = ( (XmlElement)section ).SelectNodes( "Import" );

      if ( imports != null )
      {
        foreach ( object importElem in imports )
        {
          string filePath = ( importElem as XmlElement ).GetAttribute( "FileName" );
          // A bare file name that is not found relative to the current directory is looked up with
          // FindReferenceFile; a path that has a directory part is used exactly as given.
          if ( !File.Exists( filePath ) && string.IsNullOrEmpty( Path.GetDirectoryName( filePath ) ) )
            filePath = ContextImpl.FindReferenceFile( filePath );

          // A missing import file is only written to debug output, and the rest of the section
          // still loads.
          if ( !File.Exists( filePath ) )
          {
            Utilities.Debug.WriteLine( string.Format( "Can't load import file: {0}", filePath ) );
            continue;
          }

          XmlDocument doc = new XmlDocument();
          doc.Load( filePath );

          // Imported files can hold their own Import elements, and their agents and commands are
          // added before this section's own. The return value is ignored because the dictionary is
          // shared.
          Create( parent, configContext, doc.DocumentElement );
        }
      }

      //system settings should come first
      XmlElement elAgents = (XmlElement)section.SelectSingleNode( "agents" );
      if ( elAgents != null )
        BuildAgents( elAgents );

      // Commands come after agents, so agentKey lookups can see every agent built so far,
      // including imported ones.
      BuildCommands( (XmlElement)section );

      // Every call returns the same dictionary instance, including the recursive calls.
      return _commands;
    } // Create( object parent, object configContext, XmlNode section )

    void BuildCommands( XmlElement elCommands )
    {
      foreach ( XmlElement elCommand in elCommands.SelectNodes( "command" ) )
      {
        string key = elCommand.GetAttribute( "key" );
        string assembly = elCommand.GetAttribute( "assembly" );
        string type = elCommand.GetAttribute( "type" );
        string role = elCommand.GetAttribute( "role" );
        string argumentString = elCommand.GetAttribute( "args" );
        string customArgumentProviderKey = elCommand.GetAttribute( "customArgumentProvider" );
        List<ICommandArgument> arguments = new List<ICommandArgument>();

        // A non-empty args attribute takes precedence, and argument elements are then ignored. For
        // example, args="a,b" gives the values "a" and "b", and nothing is trimmed, so "a, b"
        // gives "a" and " b".
        if ( argumentString == string.Empty )
        {
          foreach ( XmlElement argElem in elCommand.SelectNodes( "argument" ) )
          {
            // These temporary arguments only carry the raw text and the agent. Their name plays no
            // part when the values are copied onto the command's own arguments.
            ICommandArgument iArg = new StringCommandArgument( "arg0", string.Empty );
            string value = argElem.GetAttribute( "value" );
            // An absent or empty value attribute leaves Value null, so the matching command
            // argument keeps its own value.
            if ( value != string.Empty )
              iArg.SetOrAddValue( value );

            value = argElem.GetAttribute( "agentKey" );
            if ( value != string.Empty )
            {
              try
              {
                // The Hashtable returns null for an unknown key, so an unmatched agentKey leaves
                // the argument without an agent.
                IInteractiveAgent agent = (IInteractiveAgent)_agents[ value ];
                if ( agent != null )
                  iArg.InteractiveAgent = agent;
              }
              catch ( Exception e )
              {
                _exceptionManager.Publish( e );
              }
            }

            arguments.Add( iArg );
          }
        }
        else
        {
          string[] argParts = argumentString.Split( new char[] { ',' } );

          foreach ( string part in argParts )
          {
            ICommandArgument iArg = new StringCommandArgument( "arg0", string.Empty );
            iArg.SetOrAddValue( part );
            arguments.Add( iArg );
          }
        }

        // An entry that lacks key, assembly or type is skipped without any message.
        if ( key != string.Empty && assembly != string.Empty && type != string.Empty )
        {
          try
          {
            // CreateInstance returns an ObjectHandle. The cast throws if the created type is not
            // an ICommand, and the catch below publishes that error.
            ICommand iNewCommandHandler = (ICommand)( Activator.CreateInstance( assembly, type ) ).Unwrap();

            for ( int i = 0; i < arguments.Count; i++ )
            {
              // Configured values are matched by position. Values beyond the command's argument
              // count are dropped.
              if ( i < iNewCommandHandler.ArgumentCount )
              {
                ICommandArgument oLocalArgument = iNewCommandHandler.GetArgument( i );

                // Each value is passed back as text through ParseValue, so every real argument
                // converts it to its own type using the current culture.
                if ( arguments[ i ].Value != null )
                  oLocalArgument.ParseValue( Convert.ToString( arguments[ i ].Value, Globalization.CurrentCulture ), Globalization.CurrentCulture );

                if ( arguments[ i ].HasInteractiveAgent )
                  oLocalArgument.InteractiveAgent = arguments[ i ].InteractiveAgent;
              }
            }

            if ( role != string.Empty && role.Length > 0 )
              iNewCommandHandler.RequiredRole = role;

            if ( !string.IsNullOrEmpty( customArgumentProviderKey ) )
              iNewCommandHandler.CustomArgumentProvider = customArgumentProviderKey;

            // A repeated key, whether it came from an import or from this section, replaces the
            // earlier command.
            if ( _commands.ContainsKey( key ) )
              _commands[ key ] = iNewCommandHandler;
            else
              _commands.Add( key, iNewCommandHandler );
          }
          catch ( Exception e )
          {
            _exceptionManager.Publish( e );
          }
        }
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Build agent instances to be used by commands.
    /// </summary>    
    //-------------------------------------------------------------------------
    void BuildAgents( XmlElement elAgents )
    {
      foreach ( XmlElement elAgent in elAgents.SelectNodes( "agent" ) )
      {
        string key = elAgent.GetAttribute( "key" );
        string assembly = elAgent.GetAttribute( "assembly" );
        string type = elAgent.GetAttribute( "type" );
        // As with commands, an agent entry that lacks key, assembly or type is ignored.
        if ( key != string.Empty && assembly != string.Empty && type != string.Empty )
        {
          try
          {
            IInteractiveAgent iNewAgentHandler = (IInteractiveAgent)( Activator.CreateInstance( assembly, type ) ).Unwrap();
            // Hashtable.Add throws on a duplicate key, so the first agent with a given key is kept
            // and the duplicate's error is published.
            _agents.Add( key, iNewAgentHandler );
          }
          catch ( Exception e )
          {
            _exceptionManager.Publish( e );
          }
        }
      }
    }

    /// <summary>
    /// Hashtable of user-defined interactive agents whose key is the element
    /// key.
    /// </summary>
    private Hashtable _agents;

    /// <summary>
    /// Dictionary of user-defined commands whose key is the element
    /// key.
    /// </summary>
    private Dictionary<string, ICommand> _commands;

    private ExceptionManager _exceptionManager;



  } // public class CommandSectionHandler : IConfigurationSectionHandler
} // namespace FenleLio.Framework.Client
