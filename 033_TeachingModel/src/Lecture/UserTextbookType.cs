namespace Teaching.Model.Lecture
{
    /// <summary>
    /// Values are fixed from 0 to 3 and stored as numbers.
    /// </summary>
    public enum UserTextbookType
    {
        ADD_TEXTBOOK = 0,		//添加课本否
        ALBUM = 1,		//专辑否
        SYNC_TEACHING = 2,		//同步教学
        EEP = 3		//备课
    }
}
