using System.Collections.Generic;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.grid {
	/// <summary>
	/// A page of Nub cells: binds one unit to each cell in order, loads the cell avatars through the
	/// Inventory and reports the focused unit to one Grid.Listener. Cells past the units, and null
	/// units, stay empty.
	/// </summary>
	public class Grid : MonoBehaviour, Nub.Listener {
		public Nub[] nubs = new Nub[0];
		public float avatarScale = 1.0f;
		public float focusScale = 1.15f;
		public float moveTime = 0.5f;

		private Listener listener;
		private BindingUnit[] units = new BindingUnit[0];
		private readonly HashSet<string> disabled = new HashSet<string>();
		private float movedAt = -1000f;

		public interface Listener {
			void OnFocused(Grid grid, BindingUnit unit);
			void OnUnFocused(Grid grid, BindingUnit unit);
		}

		void Awake() {
			foreach (Nub nub in nubs) {
				nub.setListener(this);
				nub.setAvatarScale(avatarScale);
				nub.setFocusScale(focusScale);
			}
		}

		public void SetListener(Listener _listener) {
			listener = _listener;
		}

		public void Reset() {
			disabled.Clear();
			units = new BindingUnit[0];
			for (int i = 0; i < nubs.Length; i++) {
				show(i, null, null);
			}
		}

		public void bind(List<BindingUnit> _units) {
			disabled.Clear();
			units = new BindingUnit[nubs.Length];
			for (int i = 0; i < nubs.Length; i++) {
				units[i] = (_units != null && i < _units.Count) ? _units[i] : null;
				load(i);
			}
		}

		/// <summary>Binds SKUs whose objects are loaded already, in the dictionary's order.</summary>
		public void setObjects(Dictionary<SKU, Object> objects) {
			disabled.Clear();
			units = new BindingUnit[nubs.Length];
			int i = 0;
			foreach (KeyValuePair<SKU, Object> pair in objects) {
				if (i >= nubs.Length) { break; }
				units[i] = pair.Key;
				show(i, pair.Key, pair.Value);
				i++;
			}
			for (; i < nubs.Length; i++) {
				show(i, null, null);
			}
		}

		/// <summary>Shows the cell of this SKU again with its count, or empty once none is left.</summary>
		public void updateSKU(SKU sku) {
			for (int i = 0; i < units.Length; i++) {
				if (units[i] != null && units[i].getID().Equals(sku.getID())) {
					units[i] = sku;
					if (sku.quant < 1) {
						show(i, null, null);
					} else if (nubs[i].getBinding() == null) {
						load(i);
					} else {
						nubs[i].setLabel(sku.getLabel());
					}
				}
			}
		}

		/// <summary>The cell of this id reports no more focus until the next bind.</summary>
		public void disable(string id) {
			disabled.Add(id);
		}

		public bool IsMoving() {
			return Time.time - movedAt < moveTime;
		}

		public void MoveLeft() {
			movedAt = Time.time;
		}

		public void MoveRight() {
			movedAt = Time.time;
		}

		public void OnFocused(Nub nub) {
			BindingUnit unit = nub.getBinding();
			if (unit != null && listener != null && !disabled.Contains(unit.getID())) {
				listener.OnFocused(this, unit);
			}
		}

		public void OnUnFocused(Nub nub) {
			BindingUnit unit = nub.getBinding();
			if (unit != null && listener != null && !disabled.Contains(unit.getID())) {
				listener.OnUnFocused(this, unit);
			}
		}

		private void load(int i) {
			BindingUnit unit = units[i];
			if (unit == null) {
				show(i, null, null);
				return;
			}
			Nub nub = nubs[i];
			nub.setIndex(i);
			nub.setBinding(unit);
			nub.setLabel(unit.getLabel());
			nub.setAvatar(null);
			Singleton<Inventory>.instance.cache(this, new NubCallback(nub, unit), unit.getURL(), unit.getVersion());
		}

		private void show(int i, BindingUnit unit, Object o) {
			Nub nub = nubs[i];
			nub.setIndex(i);
			nub.setBinding(unit);
			nub.setLabel(unit != null ? unit.getLabel() : string.Empty);
			nub.setAvatar(o);
			if (o == null) {
				nub.spinner.gameObject.SetActive(false);
			}
		}

		private class NubCallback : Inventory.Callback {
			private readonly Nub nub;
			private readonly BindingUnit unit;

			public NubCallback(Nub _nub, BindingUnit _unit) {
				nub = _nub;
				unit = _unit;
			}

			public void onCompleted(Inventory inventory, Object o) {
				// A cell bound to another unit since this load began keeps its new binding.
				if (nub != null && nub.getBinding() == unit) {
					nub.setAvatar(o);
				}
			}

			public void onFailed(Inventory inventory) {
				DBG.w("Grid could not load " + unit.getURL());
			}
		}
	}
}
