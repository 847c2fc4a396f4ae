/*
 * Eight flag values in four HOR/VER groups, each with NM and M variants.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
	[Serializable]
	public enum Flag
	{
		HOR_U_NM, 
		HOR_U_M, 
		HOR_B_NM, 
		HOR_B_M, 
		VER_L_NM, 
		VER_L_M, 
		VER_R_NM, 
		VER_R_M
	}
}
