namespace Pritatia.PlugIn
{
	using System;

	/// <summary>
	/// Wraps the native protection library and turns its results into a message plus a long. Every
	/// public check returns 0 on failure. Floor, Abs and Sign return the same derived value on
	/// success, and Max returns that value plus 3.
	/// </summary>
	public static class PritatiaMath
	{
		/// <summary>
		/// Error texts 81 and 1968 name a companion file called this DLL name plus ".cm", so
		/// renaming the DLL means updating those strings too.
		/// </summary>
		private const String MathDLL = "Orca3DV2.cm64.dll";
		/// <summary>
		/// Only ever assigned false in this class.
		/// </summary>
		public static Boolean PI { get; private set; } = false;

		/// <summary>
		/// Check that the base levels of protection and local protection services are alive and well. If there is no active data to load, this checks the keyfile for valid code.
		/// </summary>
		/// <param name="options">An integer made up of <see cref="PritatiaMath.CheckProtectionOptions"/> for advanced operations.</param>
		/// <returns></returns>
		/// <remarks>0 = Default, 1 = Force Web Access, 2 = No Execution Check, 4 = No Expiry Check.</remarks>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL, ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_CheckProtection(int options

		/* 0 - Default, 1 - Force Web Access, 2 - No Execution Check, 4 - No Expiry Check */
		);

		/// <summary>
		/// Check that the base levels of protection and local protection services are alive and well. If there is no active data to load, this checks the keyfile for valid code.
		/// </summary>
		/// <param name="options">An integer made up of CheckProtectionOptions for advanced operations.</param>
		/// <param name="days">Number of entries in the data verification code.</param>
		/// <param name="datacode">Data Verification Code</param>
		/// <returns></returns>
		/// <remarks>0 = Default, 1 = Force Web Access, 2 = No Execution Check, 4 = No Expiry Check.</remarks>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL, ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_CheckProtectionWithAlgorithm(
			int options, /* 0 - Default, 1 - Force Web Access, 2 - No Execution Check, 4 - No Expiry Check */
			int days,
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] int[] datacode,
			ref int result);

		
		/// <summary>
		/// Unique machine id. Used by both named user <see cref="PritatiaMath.CM_GetNetworkUserID"/> and network floating protection 
		/// <see cref="PritatiaMath.CM_CheckProtection"/> as the machine id.
		/// </summary>
		/// <param name="did_can_be_null">Unique machine id.</param>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL, ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetDid(
			System.Text.StringBuilder did_can_be_null);

		/// <summary>
		/// Retrieve the current expiry date.
		/// </summary>
		/// <param name="expirydate">0 = Permanent protection. Non zero value is the number of seconds relative to midnight of 1st January 1970</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL, ExactSpelling = true,
					CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetExpiryDate(
			ref int expirydate);

		/// <summary>
		/// Retrieve last detailed error.
		/// </summary>
		/// <param name="sb_not_null">String builder object to hold text info about last error.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL, ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetExtendedError(
			System.Text.StringBuilder sb_not_null);


		/// <summary>
		/// Maximum number of features that can be APPLYFEATURE-ed
		/// </summary>
		/// <param name="features">Maximum number of features</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		extern static int CM_GetFeatures(ref int features);

		/// <summary>
		/// Retrieve the last time that the protection was checked. Used to find out if the protection is alive and well without actually performing an execution
		/// </summary>
		/// <param name="last_success_not_null">System time when protection last checked.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		extern static int CM_GetLastSuccess(ref int last_success_not_null);

		/// <summary>
		/// Retrieve the number of local executions left.
		/// </summary>
		/// <param name="users">number of local executions left</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetLocalExecsLeft(ref int users);

		/// <summary>
		/// Retrieve maximum number of network licensed users available.
		/// </summary>
		/// <param name="users">number of network licensed users available</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		extern static int CM_GetMaxNetUsers(ref int users);

		/// <summary>
		/// Retrieve the earliest time that a web execution check will be performed.
		/// </summary>
		/// <param name="next_web_not_null">Earliest time that a web execution check) will be performed.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetNextWebAccess(ref int next_web_not_null);

		/// <summary>
		/// CopyMinder product code. For information only.
		/// </summary>
		/// <param name="c_can_be_null">CopyMinder product code. For information only.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetProductCode(System.Text.StringBuilder c_can_be_null);

		/// <summary>
		/// Application product key. For information only.
		/// </summary>
		/// <param name="c_can_be_null">Application product key. For information only.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetProductKeyA(System.Text.StringBuilder c_can_be_null);

		/// <summary>
		/// Retrieve the number of times that the product can check protection locally before having to check it with the web.
		/// </summary>
		/// <remarks>CheckProtectionOptions.NO_EXEC_CHECK option will disable checking of check-protection counts</remarks>
		/// <param name="web_left">Available number of checks.</param>
		/// <returns></returns>
		/// 
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetWebExecsLeft(ref int web_left);

		/// <summary>
		/// Determine whether the software time-limited evaluation license.
		/// </summary>
		/// <param name="is_trial">Nonzero for an evaluation license.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_IsItTrial(ref int is_trial);

		/// <summary>
		/// Sets the number of seats with which network floating license protection will start.
		/// </summary>
		/// <param name="new_val">The number of seats</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_SetNetUsersToStart(int new_val);


		/// <summary>
		/// Close the license seat and make it available for other machines.
		/// </summary>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_EndNetworkUser();

		/// <summary>
		/// Reserve a store and network license seat for this user.
		/// </summary>
		/// <param name="new_id">Identification number of the user.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_GetNetworkUserID(ref int new_id);

		/// <summary>
		/// Logout the user.
		/// </summary>
		/// <param name="r_this_user_id">The identification number of the user.</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_EndNetworkUserID(int r_this_user_id);


		/// <summary>
		/// Read from store
		/// </summary>
		/// <param name="r_buf">buffer to load the data into</param>
		/// <param name="r_buf_size">number of bytes to read</param>
		/// <param name="r_flags">0 - Normal read, 1 - ASK store for size of data</param>
		/// <param name="r_read">enter zero to confirm the successful completion of this read</param>
		/// <param name="r_timeout">maximum time to attempt to access store in seconds</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		
		static extern int CM_SDA_Read(
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] Byte[] r_buf,
			int r_buf_size,
			int r_flags,
			ref int r_read,
			int r_timeout);

		/// <summary>
		/// Write to store.
		/// </summary>
		/// <param name="r_buf">data to write to the store</param>
		/// <param name="r_buf_size">number of bytes to write</param>
		/// <param name="r_flags">Not used in this release (set to 0)</param>
		/// <param name="r_written">On output this will tell you the number of bytes written (not used in this release)</param>
		/// <param name="r_timeout">maximum time to attempt to access store in seconds</param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(PritatiaMath.MathDLL,
			ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		static extern int CM_SDA_Write(
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] Byte[] r_buf,
			int r_buf_size,
			int r_flags,
			ref int r_written,
			int r_timeout);

		#region Enumerations
		public class SDAReadFlags
		{
			/// <summary>
			/// Pass as r_flags to CM_SDA_Read to ask the store for the data size instead of
			/// reading.
			/// </summary>
			public const int GetSDASize = 1;
		}
		#endregion

		/// <summary>
		/// Bit flags combined with |, so ForceWebAccess | NoExpiryCheck is 5. NoNewNetUser (8) is
		/// not listed in the remarks on CM_CheckProtection.
		/// </summary>
		public class CheckProtectionOptions
		{
			/// <summary>
			/// Declared short but widen to int when passed as the options argument.
			/// </summary>
			public const short CopyMinderDefault = 0;
			public const short ForceWebAccess = 1;
			public const short NoExecCheck = 2;
			public const short NoExpiryCheck = 4;
			public const short NoNewNetUser = 8;
		}
		#region Helper Methods

		public static String ErrorText(int ret_code)
			{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The extended error is fetched before the switch so its text can be appended under
			// the chosen message.
			CM_GetExtendedError(sb);
			String message;

			switch (ret_code)
			{
			case 7:
				message = "There was a problem connecting to the CopyMinder website. Check your computer can access the internet ok, specifically http://primary.copyminder.com and http://secondary.copyminder.com.";
				break;
			case 12:
				message = " Unable to access the Internet. There are two possible causes of this error: failed proxy server authentication or blocking by a firewall.";
				break;
			case 13:
				message = "Access to the Internet not achieved. This is because you clicked Cancel when prompted to connect to the Internet.";
				break;
			case 26:
				message = "The license key being activated has too many characters. Please check the license code that you input.";
				break;
			case 81:
				message = "The file Orca3DV2.cm64.dll.cm is not present";
				break;
			case 88:
				message = "This program has not been protected by CopyMinder.";
				break;
			case 538:
				message = "Your MisaDex trial or license has expired. Contact support@vendor.example";
				break;
			case 546:
				message = "You pressed \"Cancel\" when asked for Product Key.";
				break;
			case 641:
				message = "You have reached the limit on the maximum number of simultaneous users of MisaDex. Contact your supplier and request an increase in the limit or wait until another user stops using the program.";
				break;
			case 659:
				message = "This program is configured for network installation only. It cannot be installed as a standalone system. Contact your Network Administrator to install it as a network installation or contact support@vendor.example to get it converted to a standalone system.";
				break;
			case 660:
				message = "This program is configured for standalone installation only. It cannot be installed as a network system. Contact your Software Supplier to get it converted to a network system.";
				break;
			case 718:
				message = "Some of the license data sent by MisaDex is missing or corrupt. If this continues, please contact support@vendor.example, and provide this error message.";
				break;
			case 737:
				message = "The license key is disabled. Contact support@vendor.example.";
				break;
			case 739:
				message = "MisaDex has been installed too many times. Please contact support@vendor.example, and provide this error message.";
				break;
			case 758:
				message = "Your MisaDex trial or license has expired. Contact support@vendor.example";
				break;
			case 767:
				message = "Your computer's clock is incorrect. Please set your timezone and time correctly.";
				break;
			case 775:
				message = "Invalid Product Key. Please ensure you have not mis-typed your product key as the one you specified does not exist.";
				break;
			case 794:
				message = "There was an error accessing the CopyMinder web sites even though they are working correctly. MisaDex has tried to access: \n1.    89.200.137.136 (primary.copyminder.com)\n2.    64.22.91.129 (secondary.copyminder.com)\n3.    69.10.158.38 (www.copyminder.com)\nand failed with all three. It has then gone to 69.10.158.38 (www.microcosm.co.uk) which has determined that there is nothing wrong with the above servers. Please confirm that you can access the above servers from your browser. The most likely explanation is that you have changed their proxy server/firewall settings so that it blocks the CopyMinder servers. Please try again. If the problem persists, please contact support@vendor.example.";
				break;
			// 809 and 810 share one message.
			case 809:
			case 810:
				message = "An Email has been sent to the address you registered with us. When you receive it, please click the link in it to verify your email address. Then restart Rhino. If you haven't yet received the verfication email, it should arrive shortly. Also, please check your spam folder";
				break;
			case 923:
			case 924:
				message = "The MisaDex license system was unable to create one of it's required files. This is most likely related to access rights. Please try running CMInstall.exe (in the MisaDex installation folder) as administrator to see if it fixes the issue. If not there may be interference from third party software usch as a real-time antivirus scanner.";
				break;
			case 936:
				message = "MisaDex failed to read the response from the CopyMinder Network Server (CMServer). The most likely causes for this error are:\n1. A failure in the network connection between the server and client machines.\n2. CMServer has quit unexpectedly(crashed).\nEnsure that the network connection between the client machine and the server is still functioning correctly. Check that CMServer is still running on the server machine. If you find that CMServer has stopped unexpectedly then please contact support@vendor.example. The *.cm.log file from the CMServer directory and the CMServer.log file(run CMServer /logfile) may also be useful in diagnosing the problem.";
				break;
			case 943:
				message = "The network client's attempt to read data from the server has failed. If the extended error is 431:10060 it means that the server took too long to start the protection check. This can happen if the server is very busy.";
				break;
			case 985:
				message = "The MisaDex licence is awaiting email verification. An Email has been sent to the address you registered with us. When you receive it, please click the link in it to verify your email address. Then restart Rhino. If you haven't yet received the verfication email, it should arrive shortly. Also, please check your spam folder";
				break;
			case 1054:
				message = "Unknown machine name. In a network protection environment, the machine name stored in the client .cm.ini file cannot be resolved. This might happen if an old server is retired and a new one set up, but the ini files on the client machines are not updated to reflect this.";
				break;
			case 1714:
				message = "The attempt to connect to the CopyMinder server has been closed. Please check to be certain that the MisaDex CopyMinder server is not attempting to share a port with another CopyMinder server and that the client is attempting to communicate through the correct port.";
				break;
			case 1963:
				message = "MisaDex was not able to create a network socket. Check to make sure that any anti-virus or anti-malware software running on this computer includes an exception and/or whitelists MisaDex.";
				break;
			case 1968:
				message = "Please ensure that the file Orca3DV2.cm64.dll.cm is present in the MisaDex installation folder. If it is missing, please reinstall MisaDex. Sometimes this error can be caused by your anti-virus or anti-malware software quarantining MisaDex files. Please try whitelisting or un-blocking MisaDex files in your anti-virus/anti-malware software.";
				break;
			default:
				// This already ends in two newlines, so unknown codes get four before the extended
				// text.
				message = String.Format("CopyMinder Protection Error {0}.\n\n", ret_code);
				break;
			}

			return String.Format("{0}\n\n{1}", message, sb.ToString());
		}
		
		/// <summary>
		/// On success, message receives the product key and the return value is the shared derived
		/// value. On any failure it returns 0 with a reason in message.
		/// </summary>
		public static long Floor(ref String message)
		{
			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// A nonzero return code means failure here, and it is reported through ErrorText.
				int ret_code = CM_GetProductKeyA(sb);
				if (ret_code != 0)
				{
					throw new Exception(String.Format("Could not retrieve MisaDex product code. {0}", ErrorText(ret_code)));
				}
				message = sb.ToString();
				// Date is midnight, so TimeOfDay is zero and the seed is always 0, and Next(1,
				// 500) gives the same r on every call. % and * bind equally and left to right, so
				// this is 555 + ((r * 223) % 333), which falls in 555..887.
				long one = 555 + (new Random((int)(DateTime.Now.Date.TimeOfDay.TotalMilliseconds)).Next(1, 500)) * 223 % 333;
				long two = 0;
				// 198024, 308580 and 41213745 equal aa2[7], aa2[8] and aa2[9] in Max. If 223, 555
				// or 333 change there, these literals must be recomputed to keep the methods in
				// step.
				two = 0 + one + 198024;
				two = two + 308580 + 41213745;
				// The constants sum to 41720349, so two = one + 349, which falls in 904..1236. For
				// example, r = 1 gives one = 778 and two = 1127.
				two = two % 10000;
				return two;

			}
			catch (System.DllNotFoundException)
			{
				message = String.Format("Authorization component not found");
				return 0;
			}
			catch (Exception ex)
			{
				message = String.Format("Unable to retrieve MisaDex product code. [" + ex.Message + "]");
				return 0;
			}
		}

		/// <summary>
		/// Only ever written, never read, in this class.
		/// </summary>
		static Boolean ndRun = true;
		/// <summary>
		/// Verify the protection and license status of MisaDex.
		/// </summary>
		/// <param name="message">Returning variable with verbose information about the protection check.</param>
		/// <param name="subtractUses">Subtract a use if launching a new session (only applies to Evaluation licenses).</param>
		/// <returns></returns>
		public static long Max(ref String message, Boolean subtractUses, Boolean forceWebAccess = false)
		{
			try
			{
				short cp_options = 0;
				// The whole array is passed to CM_CheckProtectionWithAlgorithm with its length
				// (10) as the count. Slots 0 and 1 stay zero.
				int[] aa2 = new int[10];
				aa2[2] = 223;
				aa2[3] = 555;
				aa2[4] = 333;
				// The seed is always 0, as in Floor, so Max and the other helpers draw the same r.
				aa2[5] = (new Random((int)(DateTime.Now.Date.TimeOfDay.TotalMilliseconds)).Next(1, 500));
				// This is 555 + ((r * 223) % 333), the same value as one in Floor.
				aa2[6] = aa2[3] + aa2[5] * aa2[2] % aa2[4];
				// 223*555 + 333*223 = 198024. Slot 8 is 556*555 = 308580, and slot 9 is
				// 223*555*333 = 41213745, which still fits in an int.
				aa2[7] = aa2[2] * aa2[3] + aa2[4] * aa2[2];
				aa2[8] = (aa2[4] + aa2[2]) * aa2[3];
				aa2[9] = aa2[2] * aa2[3] * aa2[4];
				long one = 0;

				int result = 0;
				int ret_code = 0;

				while (true)
				{
					// Equals the two computed in Floor, Abs and Sign for the same r, for example
					// 1127 when r = 1.
					one = (aa2[6] + aa2[7] + aa2[8] + aa2[9]) % 10000;

					// This branch is taken for a network license, as reported by Min.
					if (Min())
					{
						// A network-license run always ends in the catch below, so Max returns 0.
						// The message describes CM_SetNetUsersToStart's return code.
						ret_code = CM_SetNetUsersToStart(8);
						throw new Exception(String.Format("Could not authorize MisaDex. {0}", ErrorText(ret_code)));
					}

					TimeSpan time;
					while (true)
					{
						int daysLeft = 0;
						// daysLeft receives the is_trial flag. Zero means a full license, and
						// nonzero means an evaluation license.
						ret_code = CM_IsItTrial(ref daysLeft);
						if (daysLeft == 0)
						{
							message = String.Format("Product is fully authorized.");
							ndRun = false;
							// Full authorization returns the shared value plus 3, for example 1130
							// when r = 1.
							return one + 3;
						}

						int expDate = 0;
						ret_code = CM_GetExpiryDate(ref expDate);
						if (ret_code != 0)
						{
							throw new Exception(String.Format("Could not retrieve expiration date. {0}", ErrorText(ret_code)));
						}

						// expDate counts seconds from midnight on 1 January 1970 and is compared
						// with local now. TimeSpan.Days truncates toward zero, so anything under
						// 24 hours either side of now gives 0.
						time = (new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(expDate)) - DateTime.Now;
						// A whole day or more either side of now leaves the inner loop.
						if (time.Days != 0)
						{
							break;
						}

						if (Min())
						{
							PI = false;
							// Whatever this returns, this branch ends in an exception, so Max
							// returns 0.
							ret_code = CM_CheckProtectionWithAlgorithm(cp_options, aa2.Length, aa2, ref result);
							if (ret_code != 0)
							{
								throw new Exception(String.Format("Could not check evaluation mode. {0}", ErrorText(ret_code)));
							}
							ndRun = false;
							throw new Exception(String.Format("Could not authorize MisaDex. {0}", ErrorText(ret_code)));
						}

						// Sets ForceWebAccess (1) for the next pass. The OR keeps it set on later
						// passes.
						cp_options |= 1;
					}

					// An expiry at least a day in the past gives negative Days and is reported as
					// an error.
					if (time.Days <= 0)
					{
						throw new Exception(String.Format("Could not retrieve trial expiration."));
					}

					if (result != one)
					{
						message = String.Format("License checksum does not match expected result. Product is not authorized to continue.");
						return 0;
					}
				}
			}
			catch (Exception ex)
			{
				message = String.Format("An error occurred while attempting to authorize MisaDex. {0}", ex.Message);
				return 0;
			}
		}

		/// <summary>
		/// name is used only in the success message. The return value is the same derived value as
		/// in Floor, or 0 on any rejection.
		/// </summary>
		public static long Abs(long value, String name, ref String message)
		{
			try
			{
				long one = 555 + (new Random((int)(DateTime.Now.Date.TimeOfDay.TotalMilliseconds)).Next(1, 500)) * 223 % 333;
				long two = 0;
				two = 0 + one + 198024;
				two = two + 308580 + 41213745;
				two = two % 10000;
				// Only module identifiers 1 to 4 are accepted. Any other value returns 0 and
				// leaves message unchanged.
				if (value < 1)
				{
					return 0; // Bad module identifier.
				}
				else if (value > 4)
				{
					return 0;
				}

				int modules = 0;
				int ret_code = CM_GetFeatures(ref modules);
				if (ret_code == 0)
				{
					throw new Exception(String.Format("Could not check authorized modules. {0}", ErrorText(ret_code)));
				}

				message = String.Format("Module {0} is authorized.", name);
				return two;
			}
			catch (System.DllNotFoundException)
			{
				message = String.Format("Authorization component not found");
				return 0;
			}
			catch (Exception ex)
			{
				message = String.Format("An error occurred when checking authorized modules [" + ex.Message + "]");
				return 0;
			}
		}

		public static long Sign(ref String message)
		{
			long one = 555 + (new Random((int)(DateTime.Now.Date.TimeOfDay.TotalMilliseconds)).Next(1, 500)) * 223 % 333;
			long two = 0;
			two = 0 + one + 198024;
			two = two + 308580 + 41213745;
			two = two % 10000;
			// A standalone license holds no network seat, so the success value is returned without
			// a DLL call and message is left untouched.
			if (!Min())
			{
				return two;
			}

			try
			{
				// Releases the network seat, and a zero return code counts as success.
				int ret_code = CM_EndNetworkUser();
				if (ret_code == 0)
				{
					message = String.Format("Log off successful.");
					return two;
				}
				else
				{
					throw new Exception(String.Format("Log off was not successful. {0}", ErrorText(ret_code)));
				}
			}
			catch (System.DllNotFoundException)
			{
				message = String.Format("Authorization component not found");
				return 0;
			}
			catch (Exception ex)
			{
				message = String.Format("Unable to return MisaDex network license seat. [" + ex.Message + "]");
				return 0;
			}
		}

		/// <summary>
		/// True only when the DLL call succeeds and reports at least one network user. Any
		/// exception, including a missing DLL, is written to the Rhino command line and treated as
		/// a standalone license.
		/// </summary>
		public static Boolean Min()
		{
			try
			{
				Int32 maxUsers = 0;
				if (CM_GetMaxNetUsers(ref maxUsers) != 0)
				{
					return false;
				}
				if (maxUsers > 0)
				{
					return true;
				}

				return false;
			}
			catch (System.Exception ex) { Rhino.RhinoApp.WriteLine("An error occured when trying to authorize MisaDex. {0}", ex.Message); }
			return false;
		}
		#endregion
	}
}
