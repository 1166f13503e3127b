/// <summary>
/// Shows seconds as minutes and seconds, negatives as zero; e.g. 125 gives 02:05, with the colon
/// and seconds at size 26.
/// </summary>
public class UIActiveSkillHw : UIActiveSkill
{
    protected override void SetTimeText(int time)
    {
        if (time < 0)
            time = 0;

        int second = time % 60;
        int minute = time / 60;

        m_Text.text = string.Format("{0:D2}<size=26>:{1:D2}", minute, second);
    }
}
