namespace Beldevo.Workflow.Resource.IJP
{
    /// <summary>
    /// 打印(241/242)所设的打印机参数: 同义的 ParamIndex 之值; 成像边距的值未见于代码
    /// </summary>
    public enum IjpInt
    {
        ImagingResX = ParamIndex.DEVICE_PARAM_INDEX_Resolution,
        MediaX = ParamIndex.DEVICE_PARAM_INDEX_PageSize,
        DisableOutPaper = ParamIndex.DEVICE_PARAM_INDEX_DisableOutPaper,
        FMResolution = ParamIndex.DEVICE_PARAM_INDEX_BitFM,
        JobMatchingOption = ParamIndex.DEVICE_PARAM_INDEX_PaperSizeIndex,
        DeviceName = ParamIndex.DEVICE_PARAM_INDEX_DeviceName,
        SrcXY = ParamIndex.DEVICE_PARAM_INDEX_SubJobPosition,
        ModifyXY = ParamIndex.DEVICE_PARAM_INDEX_SubJobSize,
        SepNo = ParamIndex.DEVICE_PARAM_INDEX_PlaneIndex,
        InkUsingPercentage = ParamIndex.DEVICE_PARAM_ADV_INDEX_InkType,
        PaperName = ParamIndex.DEVICE_PARAM_ADV_INDEX_MediaName,
        ImagingMarginXY = 0x200,
    }
}
