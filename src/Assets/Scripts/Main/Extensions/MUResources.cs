/*
 * Queues a texture load under the icon folder for the given id, and skips null or empty ids.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MUResources : UUResources {

	public static void AddIconRequests(List<IRequest> requests, string id, OnCompletion<Texture2D> completion) {
		if (!string.IsNullOrEmpty(id)) {
			requests.Add(new Request<Texture2D>(Path.Combine("icon", id), completion));
		}
	}
}
