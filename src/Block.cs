/*
 * Enumerations for block rotation, block variants, sprite colors and block kinds. Each member has
 * an explicit value, so casting it to int gives the number written here.
 */
using UnityEngine;

/// <summary>
/// Casting yields signed degrees, so (int)DEGREE_MINUS_90 is -90.
/// </summary>
public enum BLOCK_ROTATE_ANGLE  {  DEGREE_90 = 90, DEGREE_MINUS_90 = -90, DEGREE_180 = 180, DEGREE_0 = 0 };

public enum BLOCK_VARIANT_NUMBER  {  NO_VARIANT = 0, ONE_VARIANT = 1, THREE_VARIAN = 3 };

/// <summary>
/// Colors are numbered from 1, so default(BlockSpriteType) is 0, which is not a member.
/// </summary>
[System.Serializable]
public enum BlockSpriteType { 
	COLOR_1 = 1, 
	COLOR_2 = 2,
	COLOR_3 = 3,
	COLOR_4 = 4,
	COLOR_5 = 5,
	COLOR_6 = 6,
	COLOR_7 = 7,
	COLOR_8 = 8
}

[System.Serializable]
public enum BlockType
{
    // Block ---------------------------------------------------------
    Single = 0,
    COIN = 1,
    HELP1 = 2,
    HELP2 = 3,
    HELP3 = 4,
    HELP4 = 5,
    /// <summary>
    /// Values 6 to 9 are unused, and the shape types run from 11 through 39.
    /// </summary>
    BOMB = 10,

    TypeOne = 11, TypeTwo = 12, TypeThree = 13,
    TypeFour = 14, TypeFive = 15, TypeSix = 16,
    TypeSeven = 17, TypeEight = 18, TypeNine = 19,
    TypeTen = 20, TypeEleven = 21, TypeTWELVE = 22,
    TypeTHIRTEEN = 23, TypeFOURTEEN = 24, TypeFIFTEEN = 25,
    TypeSIXTEEN = 26, TypeSEVENTEEN = 27, TypeEIGHTEEN = 28,
    TypeNINETEEN = 29, TypeTWENTY = 30, TypeTWENTY_ONE = 31,
    TypeTWENTY_TWO = 32, TypeTWENTY_THREE = 33, TypeTWENTY_FOUR = 34,
    TypeTWENTY_FIVE = 35, TypeTWENTY_SIX = 36, TypeTWENTY_SEVEN = 37,
    TypeTWENTY_EIGHT = 38, TypeTWENTY_NINE = 39,
}
