/*
 * Closes itself when the close button is clicked and raises onConfirmed when the confirm button is
 * clicked, leaving any closing to the confirm handler.
 */
using UnityEngine;

public class ConfirmDialog : UIScreen
{
	public UIButton closeButton;
	public UIButton confirmButton;

	public event System.Action<ConfirmDialog> onConfirmed;

	void Start ()
	{
		closeButton.onClicked += (UIButton a) => {

			Close();
		};

		confirmButton.onClicked += (UIButton a) => {

			if (onConfirmed != null) {
				onConfirmed (this);
			}
		};


	}
}
