/// <summary>
/// Body regions that can be hit, from body_down 0 through leg_right_down 10.
/// </summary>
public enum HitBodyType {
    body_down,
    body_up,
    head,
    arm_left_up,
    arm_right_up,
    arm_left_down,
    arm_right_down,
    leg_left_up,
    leg_right_up,
    leg_left_down,
    leg_right_down
}
