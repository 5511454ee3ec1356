using UnityEngine;

using System.Collections.Generic;

// This is the achievement base for use with various classes
public class Achievement
{
    #region Variables ---------------------------------------------------------------
    // Achievement states

    protected AchievementState achievementState;

    /// Performance reasons - these column accesses are often the same for each class, no point having a human readable glossary
    public enum BaseCSVColumns
    {
        /// <summary>
        /// These values are the column indexes into the CSV row passed to Init, so the order of CSV
        /// columns must match them. A row needs at least six cells.
        /// </summary>
        AchievementType = 0,
        ID = 1,
        RequiredAmount = 2,
        RewardValue = 3,
        Accumulative = 4,
        LocType = 5
    }

    // Variables
    public string id;                               // Particular ID for the achievement which matches up with the CSV and also the ID Scriptable asset within

    /// <summary>
    /// Refresh completes a locked achievement once savedAmount reaches this, so 0 completes it on
    /// the first Refresh. FillProgress divides by it as a float, so 0 gives Infinity or NaN instead
    /// of throwing.
    /// </summary>
    public int requiredAmount;                              // The amount required to be complete, either 1 if it is a one time enity, or a number if we have to accumulate wins etc
    public int rewardValue;                                 // The Reward that is allocated to the player if the condition is met (gold, gasgems, etc)
    public int savedAmount;                                 // Accumulated amount - used for any classes/sub classes that track accumulative rewards / achievements
    public bool isAccumulative;
    public LocIDs localisationID;                                     // What our localization ID will be, read and assigned from CSV

    protected float achievementRequirementMultiplier = 1f;

    public AchievementState AchievementState
    {
        get { return achievementState; }        
    }
    #endregion ----------------------------------------------------------------------

    #region Public Methods ----------------------------------------------------------
    //
	// Our init, generally from the CSV as this is persistant
	//
    public virtual void Init( string[] _csvData )
    {
        // Only columns 1 to 5 are read here. The AchievementType column is not read by the base
        // class.
        id = _csvData[ (int)BaseCSVColumns.ID ];
        requiredAmount = _csvData[ (int)BaseCSVColumns.RequiredAmount ].ParseInt();
		rewardValue = _csvData[ (int)BaseCSVColumns.RewardValue ].ParseInt();
		// Only "y", in any case, marks the achievement as accumulative. Any other value, including
		// an empty cell, leaves it false.
		isAccumulative = (_csvData[ (int)BaseCSVColumns.Accumulative ].ToLower() == "y");
        localisationID = _csvData[ (int)BaseCSVColumns.LocType ].ParseEnum<LocIDs>();

        // This runs last, so subclass overrides already see the CSV values assigned above.
        UpdateRemoteVariables();
    }

    //
	// Our refresh, depends on how the achievement should respond - this is dependant on lifetime variages between achievements etc
	//
    public virtual void Refresh( bool _showHeader = true )
    {
		// If we are still locked, check to see if we meetthe curret requirements, set to complete if an update if proper
		if ( achievementState == AchievementState.Locked )
            if ( savedAmount >= requiredAmount )
                SetComplete( _showHeader );
    }

    /// <summary>
    ///     Get the final display string that will be displayed in the achievement list.
    /// </summary>
    public virtual string DisplayString {
        // Every "#" in the localised text becomes requiredAmount. For example, "Win # games" with
        // 10 gives "Win 10 games".
        get {
            string locBase = LocManager.instance.Get(localisationID);
            return locBase.Replace("#", requiredAmount.ToString());
        }
    }

    /// <summary>
    /// This is the percentage of the achievement that is tracked and accumulated
    /// </summary>
    public virtual float FillProgress {
        get {
            // For accumulative achievements, 3 saved of 10 required gives 0.3. The value is not
            // clamped, so it can pass 1 before Refresh runs. Other achievements show 0 while
            // Locked and 1 in any other state.
            return isAccumulative ? (float)savedAmount / (float)requiredAmount : AchievementState == AchievementState.Locked ? 0f : 1f;
        }
    }

    /// <summary>
    ///     Read our save data from its serialized JSON form
    /// </summary>
    public virtual void ReadSaveData(string _serializedData) {
        // Only state and savedAmount come from the save. All other fields come from Init, so Init
        // has to run on this object too. The state is stored by enum name, so renaming an
        // AchievementState member breaks parsing of existing saves.
        AchievementSaveData data = JsonUtility.FromJson<AchievementSaveData>( _serializedData );
        achievementState = data.achievementState.ParseEnum<AchievementState>();
        savedAmount = data.savedAmount;
    }

    /// <summary>
    ///     Get our save data and turn it into a serialized JSON ready for injection
    ///     into PlayerPrefs storage
    /// </summary>
    public virtual string Serialize()
    {
        // JsonUtility writes only the public fields of AchievementSaveData, which are the state
        // name and savedAmount.
        AchievementSaveData data = new AchievementSaveData();

        /// Attach our trackable base serialized variables
        data.RegisterBaseSaveData(this);

        /// Now serialise our JSON from the data package and return it to the manager
        return JsonUtility.ToJson( data );
    }

    /// <summary>
    /// This is generally called by sub-classes to re-check things like buff amounts etc, it will reflect dynamic changes to the achievement.
    /// </summary>
    public virtual void UpdateRemoteVariables()
	{
	}

	/// <summary>
	/// Refresh calls this only while the state is Locked, so one Locked-to-complete change fires it
	/// once. Setting savedAmount to requiredAmount makes an accumulative FillProgress show exactly
	/// 1.
	/// </summary>
	public virtual void SetComplete( bool _showHeader = true )
	{
		achievementState = AchievementState.AchievedButNotSeen;
		savedAmount = requiredAmount;

		var data = new Dictionary<string, object>();
		// The analytics value is the localised DisplayString, so the same achievement reports
		// different names in different languages.
		data.Add("Achievement Name", DisplayString);
        AnalyticsManager.PayloadCustomEvent("Achievement Unlocked", data);

        if (_showHeader)
		{
			// The state is set before this call, so the unlock UI sees the achievement as already
			// achieved.
			UIManager.UI_AchievementsUnlock.UnlockAchievemnt(this);
        }

		// The main menu alert is refreshed only when completion happens while in the Menu state.
		if(GameManager.IsCurrentGameState(GameState.Menu))
        {
			UIManager.UI_MainMenu.CheckForAchievementAlert();
		}
    }


    #endregion -----------------------------------------------------------------------

    #region Save Logic ---------------------------------------------------------------
	/// <summary>
	/// This bypasses SetComplete. It sends no analytics, shows no header and leaves savedAmount
	/// unchanged.
	/// </summary>
	public void SetAchievementState( AchievementState _state )
    {
		achievementState = _state;
    }

    #endregion -----------------------------------------------------------------------

    /// <summary>
    /// This overload takes data that is already deserialised and restores the same two fields as
    /// the string overload.
    /// </summary>
    public void ReadSaveData(AchievementSaveData _saveData)
    {
        achievementState = _saveData.achievementState.ParseEnum<AchievementState>();
        savedAmount = _saveData.savedAmount;
    }
}
