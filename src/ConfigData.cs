/// <summary>
/// Holds the client's tunable settings as public fields with default values, and is marked
/// serializable so the whole set can be saved and loaded as one object. It groups feature switches,
/// display unit labels and conversion factors, frame-rate values, and numeric thresholds for swing,
/// impact, grip and release detection. There are no methods or range checks, so any value assigned
/// to a field is kept as given.
/// </summary>
[System.Serializable()]
public class ConfigData
{
	public bool isMetricUnit;
	
	public bool isCoachZendevel;
	
	public bool isShowTestRadarBtn;
	
	public bool enableSaveRawData;
	
	public bool enableAdjustImpactHandData;
	
	public bool useNewAdjustScheme;
	
	public bool IsAllowAlterEmail;
	public bool SwingClubData_EnableCleanPreposition;
	public bool ManualChangeSensorChannelSwitch;

	public bool UpdateSensorConfigTableSwitch;
	
	public bool IsResetCalcStatePoint;

	public bool enableExportKeyPointDebugData;

	public int skeletonCount = 22;
	
	public int hitDataBufferSeconds = 30;
	
	public string fileExtension = ".hd";
	
	public int[] graphKeyPoints = new int[] { 3, 6 };
	
	public float playSpeed = 1.0f;
	
	public float clubPathAngle = 10f;
	
	public float clubPathPos = 0.05f;
	
	public int impactAngleSpeedThreshold = 300;
	
	public int maybeImpactAngleSpeedThreshold = 1200;
	
	public int maybeStartAngleSpeedThreshold = 100;
	
	public int impactAccSpeedThreshold = 4000;
	
	public float impactAreaAngleThreshold = 40;
	
	public float startAreaAngleThreshold = 30;
	
	public float startAngleSpeedThreshold = 40;
	
	public int insertFrameCount = 5;
	
	/// <summary>
	/// Both this and samplingRate default to 90, so code reading either one sees the same rate
	/// unless the two are set apart.
	/// </summary>
	public int BaseFrameCountPerSecond = 90;
	
	public int graphLineSize = 3;
	
	public float ThoraxSideBendAngleRate = 1.42f;
	
	public float PelvisForwardBendAngleRate = 12;
	
	public zalroVex.UserType userType = zalroVex.UserType.Student;
	
	public string lengthUnit = "cm";
	
	/// <summary>
	/// The weight and age labels carry their own leading spaces while lengthUnit has none, so any
	/// gap after a number they are joined to comes from the label itself.
	/// </summary>
	public string weightUnit = " Kg";
	
	public string ageUnit = "   Years Old";
	
	public float inRatiocm = 1;
	
	/// <summary>
	/// lbRationkg and cmRationIn match the standard factors 1 lb ≈ 0.45 kg and 1 in = 2.54 cm.
	/// </summary>
	public float lbRationkg = 0.45f;
	
	public float cmRationIn = 2.54f;
	
	public float ParamJointStiffness = 0.65f;
	
	public float ParamStepStiffness = 0.65f;
	
	public float ParamStepConstraint = 0.4f;
	
	public int maybeP4FrameCountThreshold = 30;
	
	public int flightScopeCloseDelay = 5;
	
	/// <summary>
	/// Bool fields with no initializer start false; this one, enableAdjustSwingData and
	/// enableSmoothData start true.
	/// </summary>
	public bool isLogRawRadarData = true;
	
	public bool enableAdjustSwingData = true;
	
	public float CrossAngleThreshold = 3;
	
	public int SmoothWindowLength = 5;
	public int samplingRate = 90;
	
	public bool enableSmoothData = true;
	
	public float testHipSpeedImpactThreshold = 600;
	
	public int adjustImpactHandDataCount = 15;
	public float adjustAngleCurvature = 1;
	public int SwingHitDataQueue_CleanData_Type = 1;
	public float SwingHitDataQueue_CleanData_AngleGate = 0.002f;
	public float SwingHitDataQueue_CleanData_ReturnAngle = 1.5f;
	public int SwingHitDataQueue_PrepositiveLength = 240;
	public int BodyLineUI_Font_Max = 25;
	public int BodyLineUI_Font_Min = 14;
	public string NetRootPath = "http://203.0.113.10:8080/service/client/";
	
	public float Grip_FreehandToClubend_ProjDisThreshold = 0.15f;
	public float Grip_FreehandToClubend_VerticalThreshold = 0.09f;
	/// <summary>
	/// Release thresholds default wider than grip thresholds, at 0.19 and 0.11 against 0.15 and
	/// 0.09.
	/// </summary>
	public float Release_FreehandToClubend_ProjDisThreshold = 0.19f;
	public float Release_FreehandToClubend_VerticalThreshold = 0.11f;
	
	public float ClubTransparency = 0.5f;
	public float PFDGenerateDelay = 0.2f;
}
