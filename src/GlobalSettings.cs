/*
 * Holds process-wide settings as static fields: the character and colour choices written by the
 * character menu, the volumes, and two tables read from spreadsheet files when the component
 * wakes.
 */
using UnityEngine;

public class GlobalSettings : MonoBehaviour {

	public bool debug = false;
	public static string p1JumpBtn;	
	public static string p1MeleeBtn;	
	public static string p1RangedBtn;	
	public static string p1BlockBtn;	
	public static string p1GrabBtn;	
	
	public static string p1Character = "Robot";
	public static string p2Character = "Yeti";

	public static int p1CharMat = 1;
	public static int p2CharMat = 1;
	
	public static string p1ControlFile = "Assets/txt/p1ControlFile.txt";
	public static string p2ControlFile = "Assets/txt/p2ControlFile.txt";

	public static float sfxVolume = 0.8f;
	public static float musicVolume = 0.5f;

	public static bool SkipToCharScreen = false;


	public int statsSheet = 1;
	public static float[,] settings;
	public static float[,] cameraSettings;

	// Use this for initialization
	void Awake () 
	{
		LoadSettings();
	}

	public void LoadSettings()
	{
		// statsSheet picks the number in both file names, e.g. 1 gives GlobalSettings1.xls and
		// CameraSettings1.xls. Entry [0,4] is the stick threshold CharacterSelector uses, and
		// [0,5] and [0,6] supply the volumes below.
		settings = ExcelReader.ReadXLS("/Resources/Stats/Settings/GlobalSettings"+statsSheet+".xls",1f);
		cameraSettings = ExcelReader.ReadXLS("/Resources/Stats/Settings/CameraSettings"+statsSheet+".xls", 1f);
		
		if(debug){
			for(int i = 0; i < settings.GetLength(0); i++){
				for(int j = 0; j < settings.GetLength(1); j++){
					Debug.Log("Global Settings || Column = "+i + " || Row = "+j + 
					          " || Data = "+settings[i,j]);
				}
			}
		}

		sfxVolume = settings[0,5];
		musicVolume = settings[0,6];
	}

}
