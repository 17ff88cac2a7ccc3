/*
 * Loads player and human stat tables from two CSV text assets in Awake and turns each data row
 * into a PlayerParam or HumanParam. It then rates every entry's speed, handling and riding on a 1
 * to 5 scale against the rest of its own table. initParam must run before initLevel, because the
 * level ranges are the minimum and maximum of the parsed lists. Callers read entries and their
 * ratings by index through the public getters, which share the two lists and the six LevelData
 * ranges. LevelData splits each range into five equal bands, and LevelInfo carries the three
 * resulting levels.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// 各選手能力パラメーター管理クラス
/// </summary>
public class PlayerParamMgr : ManagerBase<PlayerParamMgr>
{
	//スピードレベルデータ
	LevelData playerSpeedLD = new LevelData();
	/// <summary>
	/// Each LevelData holds the min and max of one derived stat over one table. The player ranges
	/// cover PlayerParam entries and the human ranges cover HumanParam entries, so the two tables
	/// are rated separately.
	/// </summary>
	LevelData playerHandlingLD = new LevelData();
	LevelData playerRidingLD = new LevelData();
	LevelData humanSpeedLD = new LevelData();
	LevelData humanHandlingLD = new LevelData();
	LevelData humanRidingLD = new LevelData();

	//CSVファイルによるパラメーターに読み込んだ値
	[SerializeField]
	private TextAsset playerParamCSV;
	[SerializeField]
	private TextAsset humanParamCSV;
	//ここに各パラメータが格納される
	List<PlayerParam> playerParamList;
	/// <summary>
	/// Filled once by initParam in grid row order, so an index here matches the record's position
	/// in the parsed grid.
	/// </summary>
	List<HumanParam> humanParamList;

	protected override void Awake()
	{
		base.Awake();

		// initLevel takes Min and Max over the lists that initParam builds, so this order must
		// hold.
		initParam();
		initLevel();
	}

	///<summary>
	///CSVからパラメータ読み取る
	///</summary>
	void initParam()
	{
		// Both assets go through the same grid reader; only the row-to-object conversion differs
		// between them.
		List<List<string>> PlayerGrid = ReadPlayerParam(playerParamCSV.text);
		List<List<string>> HumanGrid = ReadPlayerParam(humanParamCSV.text);
		playerParamList = new List<PlayerParam>();
		for(int i = 0; i < PlayerGrid.Count; i++)
		{
			playerParamList.Add(GetPlayerParamFromGrid(PlayerGrid,i));
		}
		humanParamList = new List<HumanParam>();
		for(int i = 0; i < HumanGrid.Count; i++)
		{
			humanParamList.Add(GetHumanParamFromGrid(HumanGrid,i));
		}
        // The asset references are dropped after parsing, so a second call to initParam would
        // throw when it reads .text on a null field.
        playerParamCSV = null;
        humanParamCSV = null;
	}


	List<List<string>> ReadPlayerParam(string csvString)
	{
		// The array is indexed [field, record] here. The inner loop walks dimension 0 to collect
		// one record's fields, and the outer loop walks dimension 1 across records.
		string[,] GridArray = CSVReader.SplitCsvGrid (csvString);
		List<List<string>> Grid = new List<List<string>>();
		// Record 0 is skipped. Both loops stop before each dimension's upper bound, so the entry
		// at that bound in either dimension is not read.
		for(int j = 1 ; j < GridArray.GetUpperBound(1) ; j++)
		{
			List<string> Param = new List<string>();
			for(int i = 0 ; i < GridArray.GetUpperBound(0); i++)
			{
				Param.Add(GridArray[i,j]);
			}
			Grid.Add (Param);
		}
		return Grid;
	}
	///<summary>
	///CSVで読み出された文字列をクラスに入れる
	///</summary>
	PlayerParam GetPlayerParamFromGrid(List<List<string>> grid, int index)
	{
		PlayerParam retParam = new PlayerParam();
		List<string> rawdata = grid[index];
		// Fields are positional: 0 name, 1 forwardPower, 2 maxSpeed, 3 tiltTorque, 4 bikeWeight, 5
		// purchaseProductID. Numbers parse with the invariant culture, so a decimal point reads
		// the same on any device locale. A non-numeric cell throws FormatException, and a row with
		// too few fields throws ArgumentOutOfRangeException.
		retParam.name			= rawdata[0].Trim();
		retParam.forwardPower	= float.Parse(rawdata[1], CultureInfo.InvariantCulture);
		retParam.maxSpeed		= float.Parse(rawdata[2], CultureInfo.InvariantCulture);
		retParam.tiltTorque		= float.Parse(rawdata[3], CultureInfo.InvariantCulture);
		retParam.bikeWeight		= float.Parse(rawdata[4], CultureInfo.InvariantCulture);
		retParam.purchaseProductID = rawdata[5].Trim();

		return retParam;
	}
	HumanParam GetHumanParamFromGrid(List<List<string>> grid, int index)
	{
		HumanParam retParam = new HumanParam();
		List<string> rawdata = grid[index];
		// Same positional scheme with seven fields: name, sidePower, handGripForce,
		// handGripTorque, stabilizerTorque, playerWeight, and then purchaseProductID at index 6.
		retParam.name 			= rawdata[0].Trim();
		retParam.sidePower 		= float.Parse(rawdata[1], CultureInfo.InvariantCulture);
		retParam.handGripForce 	= float.Parse(rawdata[2], CultureInfo.InvariantCulture);
		retParam.handGripTorque = float.Parse(rawdata[3], CultureInfo.InvariantCulture);
		retParam.stabilizerTorque = float.Parse(rawdata[4], CultureInfo.InvariantCulture);
		retParam.playerWeight 	= float.Parse(rawdata[5], CultureInfo.InvariantCulture);
		retParam.purchaseProductID = rawdata[6].Trim();

		return retParam;
	}

	/// <summary>
	/// プレイヤーパラメータ数を返す
	/// </summary>
	public int GetPlayerParamCount()
	{
		return playerParamList.Count;
	}

	/// <summary>
	/// パートナーパラメータ数を返す
	/// </summary>
	public int GetHumanParamCount()
	{
		return humanParamList.Count;
	}

	/// <summary>
	/// プレイヤーの指定番目のパラメータを返す
	/// </summary>
	public PlayerParam GetPlayerParam(int index)
	{
		// Throws ArgumentOutOfRangeException for an index outside 0 to GetPlayerParamCount() minus
		// 1.
		return playerParamList[index];
	}

	/// <summary>
	/// パートナーの指定番目のパラメータを返す
	/// </summary>
	public HumanParam GetHumanParam(int index)
	{
		// Same bounds rule as GetPlayerParam, using GetHumanParamCount().
		return humanParamList[index];
	}

	void initLevel()
	{
		// Ranges are relative to the table: the lowest value of each stat sets min and the highest
		// sets max. LINQ Min and Max throw InvalidOperationException on an empty list, so each CSV
		// needs at least one data row.
		playerSpeedLD.min = playerParamList.Min( sim => sim.speedLevelData );
		playerSpeedLD.max = playerParamList.Max( sim => sim.speedLevelData );
		playerHandlingLD.min = playerParamList.Min( sim => sim.handlingLevelData );
		playerHandlingLD.max = playerParamList.Max( sim => sim.handlingLevelData );
		playerRidingLD.min = playerParamList.Min( sim => sim.ridingLevelData );
		playerRidingLD.max = playerParamList.Max( sim => sim.ridingLevelData );
		humanSpeedLD.min = humanParamList.Min( sim => sim.speedLevelData );
		humanSpeedLD.max = humanParamList.Max( sim => sim.speedLevelData );
		humanHandlingLD.min = humanParamList.Min( sim => sim.handlingLevelData );
		humanHandlingLD.max = humanParamList.Max( sim => sim.handlingLevelData );
		humanRidingLD.min = humanParamList.Min( sim => sim.ridingLevelData );
		humanRidingLD.max = humanParamList.Max( sim => sim.ridingLevelData );
	}

	public LevelInfo GetPlayerLevelInfo(int index)
	{
		var param = GetPlayerParam(index);
		// Each stat is rated against the player-table range. For example, with speed values
		// spanning 40 to 60 the step is 4, so a bike whose maxSpeed plus forwardPower is 52 gives
		// (52-40)/4 = 3 and SpeedLevel 4.
		return new LevelInfo{
			SpeedLevel = playerSpeedLD.GetLevel(param.speedLevelData),
			HandlingLevel = playerHandlingLD.GetLevel(param.handlingLevelData),
			RidingLevel = playerRidingLD.GetLevel(param.ridingLevelData)
		};
	}

	public LevelInfo GetHumanLevelInfo(int index)
	{
		var param = GetHumanParam(index);
		// Uses only the human ranges, so a human's levels compare it with other HumanParam entries
		// and never with PlayerParam entries.
		return new LevelInfo{
			SpeedLevel = humanSpeedLD.GetLevel(param.speedLevelData),
			HandlingLevel = humanHandlingLD.GetLevel(param.handlingLevelData),
			RidingLevel = humanRidingLD.GetLevel(param.ridingLevelData)
		};
	}
}

/// <summary>
/// One parsed row of the player table. Its three LevelData properties combine raw fields into the
/// values that get rated.
/// </summary>
public class PlayerParam
{
	public string name;
	public float forwardPower;
	public float maxSpeed;
	public float tiltTorque;
	public float bikeWeight;
	public string purchaseProductID;

	public float speedLevelData
	{
		get{
			// Speed is rated on the sum of both fields. For example, maxSpeed 30 and forwardPower
			// 12 rate as 42.
			return maxSpeed + forwardPower;
		}
	}

	public float handlingLevelData
	{
		get{
			return tiltTorque;
		}
	}

	public float ridingLevelData
	{
		get{
			return bikeWeight;
		}
	}
}

/// <summary>
/// One parsed row of the human table. Its rating inputs differ from PlayerParam's: weight for
/// speed, side power plus stabilizer torque for handling, and grip force plus grip torque for
/// riding.
/// </summary>
public class HumanParam
{
	public string name;
	public float sidePower;
	public float handGripForce;
	public float handGripTorque;
	public float stabilizerTorque;
	public float playerWeight;
	public string purchaseProductID;

	public float speedLevelData
	{
		get{
			return playerWeight;
		}
	}

	public float handlingLevelData
	{
		get{
			return sidePower + stabilizerTorque;
		}
	}

	public float ridingLevelData
	{
		get{
			return handGripForce + handGripTorque;
		}
	}
}

class LevelData
{
	public float min;
	public float max;
	public float levelStep
	{
		get{
			// The span from min to max splits into five equal bands. With min 10 and max 20, each
			// band is 2 wide.
			return (max - min) / 5f;
		}
	}

	public int GetLevel(float num)
	{
		// The band index is truncated, counted from 1 and clamped to 1..5, so the maximum reads as
		// 5 with the top band. For example, min 10 and max 20 give a step of 2. A value of 15 gives
		// (15-10)/2 = 2.5, which truncates to 2 and reads as 3. A value of 20 gives 5.
		return Mathf.Clamp((int)((num - min) / levelStep) + 1,1,5);
	}
}

/// <summary>
/// Holds three levels, each kept within 1 to 5 by the clamp in GetLevel.
/// </summary>
public class LevelInfo
{
	public int SpeedLevel;
	public int HandlingLevel;
	public int RidingLevel;
}
