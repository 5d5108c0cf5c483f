/*
 * Asset holding a preview title and a list of workplace previews, each of which is only a skin
 * sprite. It is created from the Mafia asset menu and filled in the Unity inspector. The list
 * getter returns the stored list itself, so changes made through it affect the asset.
 */
using System;
using System.Collections.Generic;
using Mafia.Library;
using UnityEngine;

namespace Mafia.App.Ui {
	[CreateAssetMenu(fileName = "WorkplacesPreviewSetup", menuName = "Mafia/WorkplacesPreviewSetup")]
	public class WorkplacesPreviewSetup : ScriptableObject {
		[SerializeField]
		private string _previewTitle;
		[SerializeField]
		private List<WorkplacePreview> _workplacesPreview;

		public List<WorkplacePreview> WorkplacesPreview {
			get {
				return _workplacesPreview;
			}
		}

		public string PreviewTitle {
			get {
				return _previewTitle;
			}
		}
	}

	[Serializable]
	public class WorkplacePreview {
		[SerializeField]
		private Sprite _previewSkin;

		public Sprite PreviewSkin {
			get {
				return _previewSkin;
			}
		}
	}
}
