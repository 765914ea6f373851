// Stand-in for the enums of the Gigasoft ProEssentials chart control: the members the charts use.
namespace Gigasoft.ProEssentials.Enums
{
    public enum PointsToGraphInit { Last }
    public enum GraphPlottingMethod { PointsPlusLine }
    public enum ManualScaleControl { MinMax }
    public enum GridLineControl { None, Both }
    public enum DataPrecision { OneDecimal }
    public enum PointSize { Large }
    public enum LineType { ThinSolid, Dot, ExtraThickSolid }
    public enum PointType { DotSolid, UpTriangleSolid, SquareSolid, DownTriangleSolid, Cross, Diamond, Dot, Square, UpTriangle, DownTriangle, DiamondSolid }
    public enum QuickStyle { DarkNoBorder }
    public enum FontSize { Medium }
    public enum TextShadows { NoShadows }
    public enum LegendAnnotationType { SquareSolid }
    public enum GraphTALocation { InsideAxis }
    public enum GraphTAAxisLocation { TopRight }
    public enum TABorder { SingleLine }
    public enum LegendStyle { OneLine }
    public enum CursorPromptLocation { Right }
    public enum AllowZooming { None }
}
