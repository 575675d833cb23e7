/*
 * A struct of requirement-check counters, codes and a requirement list, with a constructor that
 * sets every field.
 */
using System.Collections.Generic;

/// <summary>
/// 建筑的前置条件
/// </summary>
public struct CheckRequirement {
	public int NowPage;
	public int TotalPage;
	public int NowIndex;
	public int TotalNum;
	public List<Requirement> Requirements;
	public int checkFlag;
	public int checkResult;
	public int reqTime;
	public int reqBuildId;
	public string tipsMessage;
	/// <summary>
	/// Unlike default(CheckRequirement), which leaves Requirements null, this gives an empty list;
	/// num only sets NowPage, and every other counter starts at 0 with tipsMessage null.
	/// </summary>
	public CheckRequirement(int num = 0) {
		TotalPage = 0;
		NowPage = num;
		Requirements = new List<Requirement>();
		NowIndex = 0;
		TotalNum = 0;
		checkFlag = 0;
		checkResult = 0;
		reqTime = 0;
		reqBuildId = 0;
		tipsMessage = null;
	}
}
