 /// <summary>
 /// Floor progress states with explicit values 0, 1 and 2.
 /// </summary>
 public enum TowerFloorState
 {
     InProgress = 0,
     Complete = 1,
     ReceivedReward = 2,
 }
