namespace NordeRia.Controls
{
    public static class EnumHelper
    {
        /// <summary>
        /// 键盘模式：1 数字，2 小写字母，3 大写字母
        /// </summary>
        public enum EnumKeyBoardType
        {
            Number = 1,
            Letter = 2,
            UpLetter = 3
        }
    }
}
