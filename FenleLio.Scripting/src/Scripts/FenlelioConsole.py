# Startup script of the scripting console (a small script written from DLRHost's use of it).
# It runs in the console's scope when references are set up and again on reset(), so it only
# imports and must stay safe to run twice.
import clr
import System
clr.AddReference("System")
