/// <summary>
/// Nine camouflage ids; each cam_N has value N minus 1.
/// </summary>
public enum CamouflageType {

    cam_1 = 0,
    cam_2 = 1,
    cam_3 = 2,
    cam_4 = 3,
    cam_5 = 4,
    cam_6 = 5,
    cam_7 = 6,
    cam_8 = 7,
    cam_9 = 8
}
