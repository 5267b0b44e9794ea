/*
 * Decides, each time a lane trigger asks, whether to hand back a car prefab to spawn, using the
 * player's speed, a timer for each lane and a live car count; null means no car. The count rises
 * here and falls only through DecreaseCarCount, so each car handed out needs one matching
 * decrease.
 */
using UnityEngine;

public class CarPool : MonoBehaviour {
  public float ChanceCar = 7.5f;
  public float MinMilliSecBetweenGen = 2000;
  public float MinCarSpeed;
  public float MaxCarSpeed;
  public float MinSpeedBeforeStarting = 100f;
  public int MaxNumberCars = 6;
  public int MinChanceCar = 10;
  public int MaxChanceCar = 20;

  private const int numLanes = 4;
  private System.DateTime[] laneTimers = new System.DateTime[numLanes];

  public GameObject[] CarPrefabs;
  private string prevCarName;
  private bool poolingStarted = false;
  private int currentNumCars;
  public static CarPool Instance;

  //----------------------------------------------------------------------
  void Awake() {
    Instance = this;
    prevCarName = "none";

    // Every timer starts at now, so no lane can spawn until MinMilliSecBetweenGen has passed.
    for (int i = 0; i < laneTimers.Length; i++) {
      laneTimers[i] = System.DateTime.Now;
    }
  }

  // Use this for initialization
  void Start () {
  }

  public void DecreaseCarCount() {
    currentNumCars--;
  }

  //----------------------------------------------------------------------
  public GameObject TryGetCar(int laneNum) {

    // With MinSpeedBeforeStarting 100, MaxSpeed 300, MaxChanceCar 20 and a speed of 200, this
    // gives 100/200*20 = 10, a 10% roll; below the start speed it is negative and no roll passes.
    ChanceCar = (Drive.Instance.CurrentSpeed - MinSpeedBeforeStarting) / (Drive.Instance.MaxSpeed - MinSpeedBeforeStarting) * MaxChanceCar;

    if (!poolingStarted && Drive.Instance.CurrentSpeed > MinSpeedBeforeStarting) {
      poolingStarted = true;
    }

    int numLanesUsedRecently = 0;
    for (int i = 0; i < laneTimers.Length; i++) {
      if ((System.DateTime.Now - laneTimers[i]).TotalMilliseconds < 1000) {
        numLanesUsedRecently++;
      }
    }

    float randVal = Random.Range(0f, 100f);

    if (randVal < ChanceCar) {

      // laneNum indexes the timers, so it must be 0 to 3; a spawn is refused once three lanes have
      // spawned within the last second.
      if (((System.DateTime.Now - laneTimers[laneNum]).TotalMilliseconds > MinMilliSecBetweenGen)
          && (poolingStarted) 
          && (numLanesUsedRecently < laneTimers.Length - 1)
          && (currentNumCars < MaxNumberCars)) {
        laneTimers[laneNum] = System.DateTime.Now;

        GameObject chosenPrefab = null;
        bool sameCarAsPrev = true;

        // Re-rolls until the name differs from the previous car, unless there is only one prefab.
        while(sameCarAsPrev) {
          chosenPrefab = CarPrefabs[Random.Range(0, CarPrefabs.Length)]; 
          if (chosenPrefab.name != prevCarName || CarPrefabs.Length < 2) sameCarAsPrev = false;
        }

        prevCarName = chosenPrefab.name;

        currentNumCars++;

        return chosenPrefab;
      }
    }

    return null;
  }

  
}
