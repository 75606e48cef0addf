// 维修机器人MSA01
public class RepairRobotMSA01 : RepairRobot
{
}
