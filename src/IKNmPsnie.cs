/*
 * Declares the COM-visible contract that KNmPsnie implements: endpoint setup, login, generic and
 * SQL calls and other server requests, with array payloads typed as object so COM clients can pass
 * variants.
 */
namespace KNmPsnieBD {
	using System;
	using System.Runtime.InteropServices;
	
	
	/// <summary>
	/// The Guid fixes the interface identity, and compiled COM clients depend on this method order
	/// and these signatures.
	/// </summary>
	[ComVisibleAttribute(true)]
	[GuidAttribute("321EA483-D1C5-4BC5-A5B3-862F5E9ED26B")]
	public interface IKNmPsnie {
		
		void Set_Appserver(string valueA, string valueB);
		
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
		
		int Generic(object pDataIN, out object pDataOUT);
		
		System.DateTime BuscarFechaServidor();
		
		void ActualizarSalidas(string pStCodProg);
		
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
		
		int GenerarRMT(object pDataIN);
		
		void AsignaEmpresa(object pDataIN);
		
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
	}
}
