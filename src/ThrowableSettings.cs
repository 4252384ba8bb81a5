/*
 * Loads the stat tables for each kind of throwable into static float arrays, so any script can
 * read them without a reference to this component. Each table comes from one spreadsheet named by
 * a kind prefix plus the build number, read through ExcelReader.ReadXLS. Start loads build 1 for
 * every kind, and each single-kind loader rereads just one table, for example from another build.
 */
using UnityEngine;

public class ThrowableSettings : MonoBehaviour {
	
	/// <summary>
	/// Null until LoadSettings or LoadSRubbleSettings runs. Indexed [column, row] as ReadXLS lays
	/// it out, so the sheet's first column and first data row are not in it.
	/// </summary>
	public static float[,] sRubbleSettings;
	public static float[,] mRubbleSettings;
	public static float[,] lRubbleSettings;
	public static float[,] fRubbleSettings;
	public static float[,] rRubbleSettings;
	public static float[,] carSettings;
	public static float[,] houseSettings; 

	void Start()
	{  
		LoadSettings(1);
	}

	public static void LoadSettings(int buildNum){
		
		// The 1f argument only picks the float overload of ReadXLS; for buildNum 2 this reads
		// SRubble2.xls.
		sRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/SRubble"+buildNum+".xls",1f);
		mRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/MRubble"+buildNum+".xls",1f);
		lRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/LRubble"+buildNum+".xls",1f);
		fRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/FRubble"+buildNum+".xls",1f);
		rRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/RRubble"+buildNum+".xls",1f);
		carSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/Car"+buildNum+".xls",1f);
		houseSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/House"+buildNum+".xls",1f);}

	public static void LoadSRubbleSettings(int buildNum){
		sRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/SRubble"+buildNum+".xls",1f);}
		
	public static void LoadMRubbleSettings(int buildNum){
		mRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/MRubble"+buildNum+".xls",1f);}

	public static void LoadLRubbleSettings(int buildNum){
		lRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/LRubble"+buildNum+".xls",1f);}

	public static void LoadFRubbleSettings(int buildNum){
		fRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/FRubble"+buildNum+".xls",1f);}
	
	public static void LoadRRubbleSettings(int buildNum){
		rRubbleSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/RRubble"+buildNum+".xls",1f);}

	public static void LoadCarSettings(int buildNum){
		carSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/Car"+buildNum+".xls",1f);}

	public static void LoadHouseSettings(int buildNum){
		houseSettings = ExcelReader.ReadXLS("/Resources/Stats/Throwables/House"+buildNum+".xls",1f);}
}
