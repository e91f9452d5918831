 /// <summary>
 /// Wave kinds numbered from 1; an unset field holds 0, which names none.
 /// </summary>
 public enum WaveType
 {
     Monster = 1,
    Boss = 2,
    MediumBoss = 3
 }
