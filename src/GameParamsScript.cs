using UnityEngine;

// The game's tuning, on the "gameparams" object: per-level tables (index = level - 1, 60 levels) and the
// fight and economy values, held as the inspector holds them.
public class GameParamsScript : MonoBehaviour
{
	[Header("Levels (index = level - 1)")]
	public int[] roundCount = {
		1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
		3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3,
		3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3 };
	// 1 SLOW, 2 MEDIUM, 3 FAST, 4 WARRIOR, 5 BRUCELEE
	public int[] aiStyle = {
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
		3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4,
		4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };
	// opponent model 1..7
	public int[] aiModel = {
		1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5,
		6, 6, 6, 6, 7, 7, 7, 7, 1, 2, 3, 4, 5, 6, 7, 1, 2, 3, 4, 5,
		6, 7, 1, 2, 3, 4, 5, 6, 7, 1, 2, 3, 4, 5, 6, 7, 7, 7, 7, 7 };
	// opponent upgrade level, 1..15 (the player's upgrade index + 1)
	public int[] aiUpgIndex = {
		1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5,
		6, 6, 6, 6, 7, 7, 7, 7, 8, 8, 8, 8, 9, 9, 9, 9, 10, 10, 10, 10,
		11, 11, 11, 11, 12, 12, 12, 12, 13, 13, 13, 13, 14, 14, 14, 14, 15, 15, 15, 15 };
	// arena 1..4
	public int[] levelRender = {
		1, 1, 1, 1, 1, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 1, 1, 1, 1, 1,
		3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 1, 1, 1, 1, 1, 3, 3, 3, 3, 3,
		4, 4, 4, 4, 4, 1, 1, 1, 1, 1, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
	public int[] staminaPerLevel = {
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
	// level at which each special attack unlocks
	public int[] spAttackUnlock = { 2, 6, 12 };

	[Header("Player by upgrade index")]
	public float[] playerDamage = { 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
	public float[] playerDefense = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
	public float[] playerHealth = { 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200, 210, 220, 230, 240 };

	[Header("Fight")]
	public float specialAtkDamagePerc = 30f;	// extra damage of a special attack, percent
	public float kickDamagePerc = 20f;			// extra damage of a kick, percent
	public float playerHurtPause = 15f;			// hundredths of a second
	public float playerCutAnimTimeSwipe = 6f;	// tenths of a second, past the kick hit window (up to 0.5 s)
	public float playerCutAnimTimeNormal = 5f;	// tenths of a second, past the punch hit window (up to 0.4 s)
	public float aiBlockHealthCutOffPerc = 50f;	// the AI no longer blocks or special-attacks once the player is at or below this health, percent
	public float aiHurtPause = 10f;				// tenths of a second
	public float aiCutAnimTimeNormal = 10f;		// tenths of a second

	[Header("Coins earned")]
	public int coinsEarnedSpAttackFactor = 2;
	public float coinsEarnedHealthPerc1 = 80f;
	public int coinsEarnedHealthPerc1Factor = 5;
	public float coinsEarnedHealthPerc2 = 60f;
	public int coinsEarnedHealthPerc2Factor = 3;

	[Header("Energy")]
	public int staminaRefillTime = 10;			// minutes for one energy
	public float staminaMaxCount = 10;

	public int getROUNDCOUNT(int index) { return roundCount[index]; }
	public int getAISTYLE(int index) { return aiStyle[index]; }
	public int getAIMODEL(int index) { return aiModel[index]; }
	public int getAIUPGINDEX(int index) { return aiUpgIndex[index]; }
	public int getLEVELRENDER(int index) { return levelRender[index]; }
	public int getSTAMINAPERLEVEL(int level) { return staminaPerLevel[level - 1]; }
	public int getSPATTACKUNLOCK(int special) { return spAttackUnlock[special]; }

	public float getPLAYERDAMAGE(int upgIndex) { return playerDamage[upgIndex]; }
	public float getPLAYERDEFENSE(int upgIndex) { return playerDefense[upgIndex]; }
	public float getPLAYERHEALTH(int upgIndex) { return playerHealth[upgIndex]; }

	public float getSPECIALATKDAMAGEPERC() { return specialAtkDamagePerc; }
	public float getKICKDAMAGEPERC() { return kickDamagePerc; }
	public float getPLAYERHURTPAUSE() { return playerHurtPause; }
	public float getPLAYERCUTANIMTIMESWIPE() { return playerCutAnimTimeSwipe; }
	public float getPLAYERCUTANIMTIMENORMAL() { return playerCutAnimTimeNormal; }
	public float getAIBLOCKHEALTHCUTOFFPERC() { return aiBlockHealthCutOffPerc; }
	public float getAIHURTPAUSE() { return aiHurtPause; }
	public float getAICUTANIMTIMENORMAL() { return aiCutAnimTimeNormal; }

	public int getCOINSEARNEDSPATTACKFACTOR() { return coinsEarnedSpAttackFactor; }
	public float getCOINSEARNEDHEALTHPERC1() { return coinsEarnedHealthPerc1; }
	public int getCOINSEARNEDHEALTHPERC1FACTOR() { return coinsEarnedHealthPerc1Factor; }
	public float getCOINSEARNEDHEALTHPERC2() { return coinsEarnedHealthPerc2; }
	public int getCOINSEARNEDHEALTHPERC2FACTOR() { return coinsEarnedHealthPerc2Factor; }

	public int getSTAMINAREFILLTIME() { return staminaRefillTime; }
	public float getSTAMINAMAXCOUNT() { return staminaMaxCount; }
}
