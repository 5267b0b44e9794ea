/*
 * Runs the car selection screen. The cars sit in a queue whose order maps onto the fixed slot
 * positions recorded at start, and rotating the queue moves each car one slot. The car at the head
 * of the queue is the selected one: its price, unlock button, start button and score multiplier
 * are shown. It can be bought with credits or through an in-app purchase, and its index is stored
 * before the environment scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;

public class SwitchCars : MonoBehaviour {

	public Transform[] Cars;
	private Vector3[] CarStartPositions;
	private Queue<Transform> carQueue = new Queue<Transform>();

	public Text PriceText;
	public GameObject UnlockCarButton;
	public GameObject StartButton;
	public Text CreditsText;
	public Text ScoreMultiplierText;
	private CarPurchaseInfo currentCarPurchaseInfo;

	void Start () 
	{
		CarStartPositions = new Vector3[Cars.Length];
		// Each car's starting position becomes a slot, and the queue starts in array order. Price
		// labels show only for priced cars that are still locked.
		for (int i = 0; i < Cars.Length; i++) {
			CarStartPositions[i] = Cars[i].localPosition;
			carQueue.Enqueue(Cars[i]);
			currentCarPurchaseInfo = Cars[i].GetComponent<CarPurchaseInfo>();
			if(currentCarPurchaseInfo.PriceTextModel != null)
			{
				currentCarPurchaseInfo.PriceTextModel.SetActive(currentCarPurchaseInfo.CarPrice > 0 && !GameVars.UnlockedCars[Cars[i].name]);
			}
		}

		UpdateCreditsText();
	}

	public void UpdateCreditsText()
	{
		CreditsText.text = string.Format( "{0} : {1}", ScriptLocalization.Get("YoureCreditsKey"), GameVars.Credits);
	}

	
	public void SwitchRight()
	{
		// Moving the head to the back shifts every car one slot. With cars A, B, C the order
		// becomes B, C, A, and B takes slot 0.
		carQueue.Enqueue(carQueue.Dequeue());
		
		int j = 0;
		
		foreach (var item in carQueue)
		{
			item.localPosition = CarStartPositions[j];

			// Only the car in slot 0 drives the price, button and multiplier UI.
			if(j == 0)
			{
				currentCarPurchaseInfo = item.GetComponent<CarPurchaseInfo>();

				PriceText.text = (currentCarPurchaseInfo.CarPrice == 0 || GameVars.UnlockedCars[item.name]) ? string.Empty : string.Format("{0}c", currentCarPurchaseInfo.CarPrice);
				UnlockCarButton.SetActive(currentCarPurchaseInfo.CarPrice > 0 && !GameVars.UnlockedCars[item.name]);
				StartButton.SetActive(!UnlockCarButton.activeSelf);
				ScoreMultiplierText.text = currentCarPurchaseInfo.ScoreMultiplier > 0 ? string.Format("{0}x {1}", currentCarPurchaseInfo.ScoreMultiplier, ScriptLocalization.Get("ScoreKey")) : string.Empty; 
			}

			j++;
		}
	}

	public void StartGame()
	{
		// The head of the queue is the displayed car, and its index in the original Cars array is
		// what gets stored.
		GameVars.SelectedCarNum = System.Array.IndexOf(this.Cars, carQueue.Dequeue());

		GameVars.Dump();
		SceneManager.LoadScene("env_select");
	}

	public void UnlockCar()
	{
		Debug.Log("UnlockCar" + currentCarPurchaseInfo.CarPrice);
		//check if user has enough credits, if not show purchase screen
		if(GameVars.Credits >= currentCarPurchaseInfo.CarPrice)
		{
			Debug.Log ("unlocking car");
			GameVars.Credits -= currentCarPurchaseInfo.CarPrice;
			GameVars.SaveCredits();
			GameVars.SaveUnlockedCar(currentCarPurchaseInfo.name);
			UnlockCarButton.SetActive(false);
			StartButton.SetActive(true);
			PriceText.text = string.Empty;
		}
		else
		{
			// Without enough credits, the purchase goes through IAPManager using the car's IAPId.
			IAPManager.Instance.BuyItem(currentCarPurchaseInfo.IAPId);
		}
	}

	public void GoBack()
	{
		Application.LoadLevel("home");
	}
}
