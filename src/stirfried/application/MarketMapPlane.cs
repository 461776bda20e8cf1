/*
 * Moves a plane sprite between runway transforms, one per market. Prepare places it at a market
 * without flying. Travel records the start time and the two points, and each Update interpolates
 * between them until arrival, when the listener is told once.
 */
using UnityEngine;
using jargon.stirfried.grid;

namespace jargon.stirfried.application
{
	public class MarketMapPlane : MonoBehaviour
	{
		public interface PlaneListener
		{
			void OnArrival();
		}
		
		private const float speed = 2.0f;
		public Transform[] runways;
		
		private Vector3 departureCity;
		private Vector3 arrivalCity;
		
		private PlaneListener listener;
		
		private float departureTime;
		private float distance;
		
		private bool airborn;

		public void Travel(Market.Markets destination,PlaneListener _listener)
		{
			_Travel (destination,_listener);
		}
		public void Prepare(Market.Markets home)
		{
			_Prepare(home);
		}

		void Update ()
		{
			_Update();
		}
		
		private void _Travel(Market.Markets destination,PlaneListener _listener)
		{
			
			departureTime = Time.time;
			departureCity = transform.position;
			// Runways are indexed by the market enum's numeric value, so the array order must
			// match the enum order.
			arrivalCity = runways[(int)destination].position;
			// Turns the sprite around 180 degrees when flying toward smaller x, so it faces the
			// direction of travel.
			if(departureCity.x > arrivalCity.x) {
				transform.eulerAngles = new Vector3(0,180,0);
			}
			else {
				transform.eulerAngles = Vector3.zero;
			}
			
			distance = Vector3.Distance(departureCity,arrivalCity);
			listener = _listener;
			airborn = true;
			
			SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.Airplane);
		}

		private void _Prepare(Market.Markets home)
		{
			transform.position = runways[(int)home].position;
			airborn = false;
		}

		private void _Update()
		{
			if(airborn) {
				float distcovered = (Time.time - departureTime) * speed;
				// Fraction of the trip flown: at speed 2 over a distance of 6 the trip takes 3
				// seconds, and journey reaches 0.5 after 1.5 seconds.
				float journey = distcovered/distance;
				if (journey > 1.0f){ 
					// cargo is here
					airborn = false;
					// Landing clears airborn before the listener runs, and Vector3.Lerp clamps
					// journey to 1, so the plane ends exactly on the runway.
					if(listener != null) listener.OnArrival();
				}
				transform.position = Vector3.Lerp(departureCity,arrivalCity,journey);
			}
		}


	}
}
