namespace CALRIVEX.control.GUI.LPanel
{
    //2013-09 スナップショットMultiCropping
    public enum CroppingModeValue : int
    {
        None = 0,
        Cropping1,  //1-1 Normal
        Cropping5A, //5-1 
        Cropping5B, //5-2
        Cropping5C, //5-3
        Cropping5D, //5-4
    }

    //2013-10 スナップショットマルチ表示 Left(4):WJ(0)はIE連動.2013-09仕様に戻す⇒IPRO(1)で設定されているときはiPRO側に画像要求
    public enum MonDevice : int //for Left4,5 devide original and multi-crop type
    {
        ASM = 0,
        GXD = 1,
        OTHER = 2
    }

}
