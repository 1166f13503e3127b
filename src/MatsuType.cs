/// <summary>マツ種別</summary>
public enum MatsuType
{
    /// <summary>
    /// None is 0, so a default value means no character.
    /// </summary>
    None = 0,   //!< なし
	Oso  = 1,  //!< おそ松
	Kar  = 2,  //!< カラ松
	Cho  = 3,  //!< チョロ松
	Ich  = 4,  //!< イチ松
	Jyu  = 5,  //!< じゅう松
	Tod  = 6,  //!< トド松
}
