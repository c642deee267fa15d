namespace TorviTro.Login.Common.Config
{
    /// <summary>
    /// Static reference values for the check. Thresholds are absolute differences in the matching
    /// unit.
    /// </summary>
    public class CheckConfigParam
    {
        /// <summary>
        /// 校验启动开关
        /// </summary>
        public static bool IsValidEnable { get; set; } = false;

        /// <summary>
        /// 校验阈值 重量
        /// </summary>
        public static double ValidWeightThreshold { get; set; } = 0.01;

        /// <summary>
        /// 校验值 重量
        /// </summary>
        public static double ValidWeightValue { get; set; } = 1000;

        /// <summary>
        /// 校验单位 重量
        /// </summary>
        public static string ValidWeightUnit { get; set; } = "kg";

        /// <summary>
        /// 校验阈值 体积
        /// </summary>
        public static double ValidVolumnThreshold { get; set; } = 0.01;
        /// <summary>
        /// 校验值 体积
        /// </summary>
        public static double ValidVolumnValue { get; set; } = 1000;

        /// <summary>
        /// 校验值 体积-长
        /// </summary>
        public static double ValidLengthValue { get; set; } = 10;

        /// <summary>
        /// 校验值 体积-宽
        /// </summary>
        public static double ValidWidthValue { get; set; } = 10;

        /// <summary>
        /// 校验值 体积-高
        /// </summary>
        public static double ValidHeightValue { get; set; } = 10;

        /// <summary>
        /// 校验单位 体积
        /// </summary>
        public static string ValidVolumnUnit { get; set; } = "mm";
    }
}
