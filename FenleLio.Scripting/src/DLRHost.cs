/*
 * Hosts one shared IronPython engine and a single script scope for an interactive console.
 * CreateDLRHost builds the instance on first use, and the constructor sets up the engine: private
 * binding, loaded assemblies, sys.argv and search paths. InitializeReferencesAndNames must then
 * run to load extra assemblies and run the embedded console script and the user profile in that
 * scope; Reset clears user variables and runs it again. Execute and EvaluateExpression run code in
 * the same scope and write formatted errors to the runtime's error writer, which RedirectOut can
 * point at a TextWriter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using IronPython;
using IronPython.Runtime;
using IronPython.Hosting;
using IronPython.Compiler;
using IronPython.Modules;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using Runtime = Microsoft.Scripting.Runtime;

namespace FenleLio.Scripting
{
    public class DLRHost
    {
        private ScriptRuntime _runtime = null;
        private ScriptEngine _engine = null;
        /// <summary>
        /// The one scope every Execute and EvaluateExpression call runs in, so names defined by one
        /// call stay visible to later calls until Reset removes them.
        /// </summary>
        private ScriptScope _scope = null;

        private IContext _context = null;

        /// <summary>
        /// The first call creates the shared instance; every later call returns that same instance
        /// with its context replaced, so the last caller's context is the one Context returns.
        /// </summary>
        public static DLRHost CreateDLRHost(IContext context)
        {
            if (_singleton == null)
            {
                _singleton = new DLRHost();
            }

            _singleton.SetContext(context);

            return _singleton;
        }

        private void SetContext(IContext context)
        {
            _context = context;
        }

        public IContext Context
        {
            get
            {
                return _context;
            }
        }

        private static DLRHost _singleton = null;

        private DLRHost()
        {
            try {
                Dictionary<string, object> options = new Dictionary<string, object>();
                // PrivateBinding lets scripts reach non-public members of loaded .NET types.
                options["PrivateBinding"] = true;

                ScriptEngine pythonEngine = Python.CreateEngine(options);
                InitializeEngine(pythonEngine);
            }
            catch (Exception) {
                throw;
            }
        }

        public ScriptEngine Engine
        {
            get
            {
                return _engine;
            }
        }

        public void Reset()
        {
            // Names are copied into a separate list before any are removed, so the scope is not
            // changed while its names are being enumerated.
            List<string> variables = new List<string>();

            // enumerate all variables in scope

            foreach (string variable in _scope.GetVariableNames())
            {
                variables.Add(variable);
            }

            // remove all user defined variables

            foreach (string variable in variables)
            {
                // With variables __name__, version, reset, x and f, only x and f are removed; the
                // kept names are the ones InitializeEngine sets.
                if (!variable.StartsWith("__")
                    && variable != "version"
                    && variable != "reset")
                {
                    _scope.RemoveVariable(variable);
                }
            }

            // Passing null loads no new assemblies; those already loaded stay in the runtime,
            // while the console script and profile run again to restore their definitions.
            InitializeReferencesAndNames(null);
        }

        protected void InitializeEngine(ScriptEngine engine)
        {
            _engine = engine;
            _scope = _engine.CreateScope();

            _runtime = _engine.Runtime;

            Runtime.Scope dlrScope = HostingHelpers.GetScope(_scope);
            // Registers the host's scope in the runtime globals under __main__, matching the
            // __name__ value set below.
            _runtime.Globals.SetVariable("__main__", dlrScope);

            // Frequently used system assemblies
           
            _runtime.LoadAssembly(typeof(String).Assembly);
            _runtime.LoadAssembly(typeof(System.Uri).Assembly);
 
            // Basic Scripting Functions
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Loading this assembly makes its public types, including this host, reachable from
            // scripts.
            _runtime.LoadAssembly(executingAssembly);

            _scope.SetVariable("__name__", "__main__");
            _scope.SetVariable("version", "1.0.0.0");
            // The cast turns the method group into a delegate object that scripts can call as
            // reset().
            _scope.SetVariable("reset", (ResetDelegate)Reset);

            List<string> iptArgs = new List<string>();
            iptArgs.Add("FenlelioConsole.py");
            // sys.argv becomes a two-item list: a script name, then the path of the application's
            // configuration file.
            iptArgs.Add(System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).FilePath);
            Python.GetSysModule(engine).SetVariable("argv", iptArgs);
            


            // Search order is the executable's directory, then the current directory, then the
            // IRONPYTHONPATH entries.
            string[] path = SetupPaths(Directory.GetParent(executingAssembly.Location).FullName);
            _engine.SetSearchPaths(path);
        }

        public void SetVariable(string name, object value)
        {
            if (_scope != null) {
                _scope.SetVariable(name, value);
            }
        }

        public void InitializeReferencesAndNames(ICollection<Assembly> assemblies)
        {
            // Load all assemblies

            if (assemblies != null) {
                // A null collection is allowed and simply skips loading.
                foreach (Assembly assembly in assemblies) {
                    _engine.Runtime.LoadAssembly(assembly);
                }
            }

            IList path_hooks = (HostingHelpers.GetLanguageContext(_engine) as PythonContext).SystemState.Get__dict__()["path_hooks"] as IList;
            // Emptying path_hooks leaves imports to plain search-path lookup; the cast assumes the
            // engine's language context is a PythonContext.
            // IronPython 3 reads the search paths only through these hooks (path_hook_for_FileFinder):
            // emptying the list leaves no import working, and on Mono the next import crashes the
            // process, so the hooks are kept.
            // path_hooks?.Clear();

            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string scriptResourcePath = "FenleLio.Scripting.Scripts.FenlelioConsole.py";
            string source = null;
            // If the embedded resource is not found, GetManifestResourceStream returns null and
            // the StreamReader constructor throws.
            using (StreamReader reader = new StreamReader(executingAssembly.GetManifestResourceStream(scriptResourcePath)))
            {
                source = reader.ReadToEnd();
            }
            // Errors in the console script are not caught here and reach the caller, unlike in
            // Execute.
            _engine.CreateScriptSourceFromString(source).Execute(_scope);

            // Execute the user profile
            InitializeProfile();
        }

        public void InitializeProfile()
        {
            // Only the first IRONPYTHONPATH entry whose folder holds ipyProfile.py is used; for
            // "C:\a;C:\b" with the file only in C:\b, C:\b\ipyProfile.py runs as statements in the
            // shared scope.
            string paths = Environment.GetEnvironmentVariable("IRONPYTHONPATH");
            
            if (paths == null || paths == "")
            {
                return;
            }

            string[] pathArray = paths.Split(';');
                
            if (pathArray == null || pathArray.Length == 0) {
                return;
            }

            string pyScriptFile = "ipyProfile.py";
            string fileFullPath = null;
            foreach (string item in pathArray)
            {
                if (File.Exists(item + "\\" + pyScriptFile)) {
                    fileFullPath = item + "\\" + pyScriptFile;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(fileFullPath))
            {
                using (StreamReader reader = new StreamReader(fileFullPath))
                {
                    string source = reader.ReadToEnd();
                    _engine.CreateScriptSourceFromString(source, SourceCodeKind.Statements).Execute(_scope);
                }
            }
        }

        /* Public Methods */

        public object EvaluateExpression(string expression)
        {
            object result;

            try
            {
                // Only text that parses as one complete expression is run; empty, incomplete or
                // invalid text returns null without running.
                ScriptSource source = _engine.CreateScriptSourceFromString(expression, SourceCodeKind.Expression);
                ScriptCodeParseResult properties = source.GetCodeProperties();

                switch (properties)
                {
                    case ScriptCodeParseResult.Complete:
                        result = source.Execute(_scope);
                        break;

                    default:
                        result = null;
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are written out and null is returned, so a null result looks the same as
                // an expression that evaluates to None.
                string stackTrace = _engine.GetService<ExceptionOperations>().FormatException(e);
                _runtime.IO.ErrorWriter.WriteLine(stackTrace);

                result = null;
            }

            return result;
        }

        public string Execute(string code)
        {
            try
            {
                // Text containing Environment.NewLine runs as statements, and single-line text
                // runs as interactive code; text split only by "\n" on a platform whose newline is
                // "\r\n" counts as one line.
                object value = _engine.CreateScriptSourceFromString(code, code.Contains(Environment.NewLine) ? SourceCodeKind.Statements : SourceCodeKind.InteractiveCode).Execute(_scope);

                if (value == null)
                {
                    return string.Empty;
                }
                else
                {
                    // A null value gives an empty string, and so does a failure, so the return
                    // value alone does not show which happened.
                    return value.ToString();
                }
            }
            catch (Exception exception)
            {
                ExceptionOperations service = _engine.GetService<ExceptionOperations>();
                string result = service.FormatException(exception);

                Debug.WriteLine("Error:" + result);

                string message;
                string type;
                // The message and type go only to debug output; the user sees the formatted text
                // on the error writer.
                service.GetExceptionMessage(exception, out message, out type);

                Debug.WriteLine("Message:" + message);
                Debug.WriteLine("Type:" + type);

                _runtime.IO.ErrorWriter.WriteLine(result);

                return string.Empty;
            }
        }

        public void RedirectOut(TextWriter writer)
        {
            TextWriterStream stream = new TextWriterStream(writer);

            // Output and error share one writer, so printed text and tracebacks interleave in the
            // order they are written.
            _runtime.IO.SetOutput(stream, writer);
            _runtime.IO.SetErrorOutput(stream, writer);
        }


        /// <summary>
        /// Checks if the source needs more lines
        /// </summary>
        /// <returns><langword>true</langword> if still waiting for source to complete</returns>
        public bool PromptForContinuation( string code )
        {
            // "x = 1" gives Complete and returns false; "if a:" gives IncompleteStatement on the
            // retry and returns true; empty text gives Empty and also returns true.
            ScriptSource source = _engine.CreateScriptSourceFromString( code, SourceCodeKind.Statements );
            ScriptCodeParseResult result = source.GetCodeProperties( _engine.GetCompilerOptions() );

            // IronPython 3 calls an unfinished block ("if a:") invalid when parsed as statements;
            // parsed as interactive code it tells an unfinished statement from a wrong one.
            if( result == ScriptCodeParseResult.Invalid )
            {
                result = _engine.CreateScriptSourceFromString( code, SourceCodeKind.InteractiveCode ).GetCodeProperties( _engine.GetCompilerOptions() );
            }

            // A result still Invalid after the retry counts as complete, so the console stops
            // collecting lines and Execute reports the syntax error.
            if( IsComplete( result ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Invalid and Complete both count as complete here; only an incomplete statement, an
        /// incomplete token or empty text asks for more input.
        /// </summary>
        private bool IsComplete( ScriptCodeParseResult result )
        {
            if( result == ScriptCodeParseResult.IncompleteStatement
                || result == ScriptCodeParseResult.IncompleteToken
                || result == ScriptCodeParseResult.Empty )
            {
                return false;
            }

            return true;
        }




        /// <summary>
        /// Matches Reset's signature so the method can be stored in the scope as a callable.
        /// </summary>
        public delegate void ResetDelegate();

        /// <summary>
        /// With root C:\app, current directory C:\work and IRONPYTHONPATH "C:\lib;;D:\py", the
        /// result is C:\app, C:\work, C:\lib, D:\py: empty entries are dropped and the current
        /// directory is skipped only on an exact string match with root.
        /// </summary>
        public static string[] SetupPaths( string rootDir )
        {
            List<string> paths = new List<string>();
            paths.Add(rootDir);

            if (Environment.CurrentDirectory != rootDir)
            {
                paths.Add(Environment.CurrentDirectory);
            }

            // Get Environment paths where user can define IronPython modules
            string environmentPaths = Environment.GetEnvironmentVariable("IRONPYTHONPATH");
            if (environmentPaths != null && environmentPaths.Length > 0)
            {
                string[] envPaths = environmentPaths.Split(';');
                foreach (var item in envPaths)
                {
                    if (item.Length > 0)
                    {
                        paths.Add(item);
                    }
                }
            }


            return paths.ToArray();
        }
    }
}
