// Plays the desktop client's part: creates the real KNmPsnieBD.KNmPsnie, points it at a server
// with `dotnet run --project example -- <valueA> <valueB>` and calls its methods, one command a
// line from standard input.
namespace Example {
	using System;
	
	
	/// <summary>
	/// Reads commands from standard input and runs each on one bridge until the input ends. Word 0
	/// picks a bridge method and the words after it fill that method's parameters by position. Only
	/// a COMException is caught and printed, so a failing command leaves the loop running. Any
	/// other exception ends the program before Dispose, such as the FormatException that Number
	/// throws on a word that is not an integer.
	/// </summary>
	public static class Program {
		
		/// <summary>
		/// Printed by the default case. It holds the same fifteen names as the switch cases in Run,
		/// in the same order.
		/// </summary>
		private const string Commands = "ProgramLogin Generic BuscarFechaServidor ActualizarSalidas BuscarPathProgramaArreglo GenerarRMT AsignaEmpresa EjecutarSQL AS_ApplyUpdates AS_GetRecords AS_DataRequest AS_GetProviderNames AS_GetParams AS_RowRequest AS_Execute";
		
		/// <summary>
		/// args[0] and args[1] go straight to Set_Appserver, so starting with fewer than two
		/// arguments throws before any input is read.
		/// </summary>
		public static void Main(string[] args) {
			KNmPsnieBD.KNmPsnie bridge = new KNmPsnieBD.KNmPsnie();
			bridge.Set_Appserver(args[0], args[1]);
			string line;
			while (((line = System.Console.ReadLine()) != null)) {
				// Words are split on spaces and empty entries are dropped, so no argument can
				// contain a space. A blank line gives an empty array, which Run answers with the
				// command list.
				string[] w = line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				try {
					Program.Run(bridge, w);
				}
				catch (System.Runtime.InteropServices.COMException e) {
					System.Console.WriteLine("error: " + e.Message);
				}
			}
			bridge.Dispose();
		}
		
		/// <summary>
		/// The out and ref locals are declared once for all cases. Ref values are filled from the
		/// command's words before the call, and out and ref values are printed after it under the
		/// bridge's parameter names.
		/// </summary>
		private static void Run(KNmPsnieBD.KNmPsnie bridge, string[] w) {
			object dataOut;
			string error;
			int count;
			object owner;
			object parameters;
			switch (((w.Length > 0) ? w[0] : "")) {
				case "ProgramLogin":
					Program.Print("result", bridge.ProgramLogin(Program.List(w, 1), out dataOut, out error));
					Program.Print("p_data_out", dataOut);
					Program.Print("p_txtError", error);
					break;
				case "Generic":
					Program.Print("result", bridge.Generic(Program.List(w, 1), out dataOut));
					Program.Print("pDataOUT", dataOut);
					break;
				case "BuscarFechaServidor":
					Program.Print("result", bridge.BuscarFechaServidor());
					break;
				case "ActualizarSalidas":
					bridge.ActualizarSalidas(Program.Word(w, 1));
					break;
				case "BuscarPathProgramaArreglo":
					// The list starts after the three string words. For example,
					// "BuscarPathProgramaArreglo /opt U ana nomina cartera" passes {"nomina",
					// "cartera"}, "/opt", "U" and "ana".
					bridge.BuscarPathProgramaArreglo(Program.List(w, 4), Program.Word(w, 1), Program.Word(w, 2), Program.Word(w, 3), out dataOut);
					Program.Print("pDataOUT", dataOut);
					break;
				case "GenerarRMT":
					Program.Print("result", bridge.GenerarRMT(Program.List(w, 1)));
					break;
				case "AsignaEmpresa":
					bridge.AsignaEmpresa(Program.List(w, 1));
					break;
				case "EjecutarSQL":
					Program.Print("result", bridge.EjecutarSQL(Program.List(w, 1), out dataOut, out error));
					Program.Print("pDataOUT", dataOut);
					Program.Print("pStError", error);
					break;
				case "AS_ApplyUpdates":
					// The words are provider, delta, max errors and owner data. The owner is read
					// before the call because it is passed by ref, and it is printed afterwards.
					owner = Program.Value(w, 4);
					Program.Print("result", bridge.AS_ApplyUpdates(Program.Word(w, 1), Program.Value(w, 2), Program.Number(w, 3), out count, ref owner));
					Program.Print("ErrorCount", count);
					Program.Print("OwnerData", owner);
					break;
				case "AS_GetRecords":
					parameters = Program.Value(w, 5);
					owner = Program.Value(w, 6);
					// The word order follows the method's parameters: provider, count, options,
					// command text, params, owner. RecsOut is an out parameter, so it takes no
					// word.
					Program.Print("result", bridge.AS_GetRecords(Program.Word(w, 1), Program.Number(w, 2), out count, Program.Number(w, 3), Program.Word(w, 4), ref parameters, ref owner));
					Program.Print("RecsOut", count);
					Program.Print("Params", parameters);
					Program.Print("OwnerData", owner);
					break;
				case "AS_DataRequest":
					Program.Print("result", bridge.AS_DataRequest(Program.Word(w, 1), Program.List(w, 2)));
					break;
				case "AS_GetProviderNames":
					Program.Print("result", bridge.AS_GetProviderNames());
					break;
				case "AS_GetParams":
					owner = Program.Value(w, 2);
					Program.Print("result", bridge.AS_GetParams(Program.Word(w, 1), ref owner));
					Program.Print("OwnerData", owner);
					break;
				case "AS_RowRequest":
					owner = Program.Value(w, 4);
					Program.Print("result", bridge.AS_RowRequest(Program.Word(w, 1), Program.Value(w, 2), Program.Number(w, 3), ref owner));
					Program.Print("OwnerData", owner);
					break;
				case "AS_Execute":
					parameters = Program.Value(w, 3);
					owner = Program.Value(w, 4);
					bridge.AS_Execute(Program.Word(w, 1), Program.Word(w, 2), ref parameters, ref owner);
					Program.Print("Params", parameters);
					Program.Print("OwnerData", owner);
					break;
				default:
					System.Console.WriteLine("commands: " + Program.Commands);
					break;
			}
		}
		
		private static string Word(string[] w, int i) {
			// A missing word gives "" rather than null.
			return ((i < w.Length) ? w[i] : "");
		}
		
		private static int Number(string[] w, int i) {
			// A missing word gives 0. A word that is not an integer throws FormatException, which
			// Main does not catch.
			return ((i < w.Length) ? int.Parse(w[i]) : 0);
		}
		
		/// <summary>
		/// The word null passes DBNull, as a COM client's Null variant arrives; a missing word
		/// passes null, as an Empty variant does.
		/// </summary>
		private static object Value(string[] w, int i) {
			if (((i < w.Length) && (w[i] == "null"))) {
				return System.DBNull.Value;
			}
			return ((i < w.Length) ? w[i] : null);
		}
		
		/// <summary>
		/// The words from i on, as the object[] a method takes; a lone null passes DBNull.
		/// </summary>
		private static object List(string[] w, int i) {
			// Only a null that is the single word from i on becomes DBNull. For example, "Generic
			// null" passes DBNull, but "Generic a null" passes {"a", "null"}.
			if (((w.Length == (i + 1)) && (w[i] == "null"))) {
				return System.DBNull.Value;
			}
			object[] list = new object[System.Math.Max(0, (w.Length - i))];
			System.Array.Copy(w, i, list, 0, list.Length);
			return list;
		}
		
		private static void Print(string name, object value) {
			// An array prints one line per item, such as "pDataOUT[0] = a". Any other value, null
			// included, prints on one line as "name = value".
			if ((value is object[])) {
				object[] items = ((object[])(value));
				for (int i = 0; (i < items.Length); i++) {
					System.Console.WriteLine(name + "[" + i + "] = " + items[i]);
				}
			}
			else {
				System.Console.WriteLine(name + " = " + value);
			}
		}
	}
}
