/// <summary>
/// Serializable record of one chart's layout: table and series names, unit, y-axis range, and axis
/// title counts and offsets.
/// </summary>
[System.Serializable()]
public class GraphChartData {
	
	public int index;
	
	public string TableName;
	
	public int ChartType;
	
	public string NameArray;
	
	public string TitleArray;
	
	public string Unit;
	
	public int MinyValue;
	
	public int MaxyValue;
	
	public int XtitleCount;
	
	public int YtitleCount;
	
	public int XtitlePosOffset;
	
	public int YtiltlePosOffset;
}
