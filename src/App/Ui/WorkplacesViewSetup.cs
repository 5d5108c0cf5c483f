/*
 * Inspector-filled asset holding the faces, names and localization keys that the workplace stats
 * rows and the stats dialog read, grouped into boss and delivering, collecting, and robbery
 * sections. The stats views treat an empty name as unset and keep their existing text. New assets
 * are created from the Mafia menu under the WorkerViewSetup name.
 */
using Mafia.Library.Collections;
using UnityEngine;

namespace Mafia.App.Ui {
	[CreateAssetMenuAttribute(fileName = "WorkerViewSetup", menuName = "Mafia/WorkerViewSetup")]
	public class WorkplacesViewSetup : ScriptableObject {
		[SerializeField]
		private Sprite _bossFace;
		[SerializeField]
		private Sprite _deliveryBoyFace;
		/// <summary>
		/// This title and income key pair is passed to StatsTitleView for the delivering heading;
		/// the collecting and robbery pairs below work the same way.
		/// </summary>
		[SerializeField]
		private string _statsDialogDeliveringTitle;
		[SerializeField]
		private string _statsDialogDeliveringIncome;
		[SerializeField]
		private string _bossName;
		/// <summary>
		/// Left empty, DeliveringStatsView keeps its existing name text; the collector and robbery
		/// names follow the same rule.
		/// </summary>
		[SerializeField]
		private string _deliveryBoyName;
		[Space]
		[SerializeField]
		private Sprite _collectorFace;
		[SerializeField]
		private string _statsDialogCollectingTitle;
		[SerializeField]
		private string _statsDialogCollectingIncome;
		[SerializeField]
		private string _collectorName;
		[Space]
		[SerializeField]
		private Sprite _robberFace;
		[SerializeField]
		private int _robberySkinsCount;
		/// <summary>
		/// Used only for the row of robbery number 1.
		/// </summary>
		[SerializeField]
		private string _robberyName;
		[SerializeField]
		private string _statsDialogRobberiesTitle;
		[SerializeField]
		private string _statsDialogRobberiesIncome;
		/// <summary>
		/// RobberyStatsView applies this format with the robbery number as its argument.
		/// </summary>
		[SerializeField]
		private string _statsDialogNumberFormat;
		[Space]
		[SerializeField]
		private string[] _workerNameKeys;

		public string BossName {
			get {
				return _bossName;
			}
		}

		public string DeliveryBoyName {
			get {
				return _deliveryBoyName;
			}
		}

		public string CollectorName {
			get {
				return _collectorName;
			}
		}

		public string RobberyName {
			get {
				return _robberyName;
			}
		}

		public Sprite BossFace {
			get {
				return _bossFace;
			}
		}

		public Sprite DeliveryBoyFace {
			get {
				return _deliveryBoyFace;
			}
		}

		public string StatsDialogDeliveringTitle {
			get {
				return _statsDialogDeliveringTitle;
			}
		}

		public string StatsDialogDeliveringIncome {
			get {
				return _statsDialogDeliveringIncome;
			}
		}

		public Sprite CollectorFace {
			get {
				return _collectorFace;
			}
		}

		public string StatsDialogCollectingTitle {
			get {
				return _statsDialogCollectingTitle;
			}
		}

		public string StatsDialogCollectingIncome {
			get {
				return _statsDialogCollectingIncome;
			}
		}

		public Sprite RobberFace {
			get {
				return _robberFace;
			}
		}

		public int RobberySkinsCount {
			get {
				return _robberySkinsCount;
			}
		}

		public string StatsDialogRobberiesTitle {
			get {
				return _statsDialogRobberiesTitle;
			}
		}

		public string StatsDialogRobberiesIncome {
			get {
				return _statsDialogRobberiesIncome;
			}
		}

		public string StatsDialogNumberFormat {
			get {
				return _statsDialogNumberFormat;
			}
		}

		/// <summary>
		/// Calls CollectionUtils.Random with the worker name keys on each read and caches nothing,
		/// so a caller that needs one stable name should keep the returned key.
		/// </summary>
		public string RandomWorkerNameKey {
			get {
				return CollectionUtils.Random(_workerNameKeys);
			}
		}
	}
}
