/*
 * Takes a loaded asset with a ticket id; AsyncRequest keeps a TicketId beside its IResourceClient.
 */
using UnityEngine;

public interface IResourceClient
{
	void AsyncObjectReady(int ticketId, UnityEngine.Object asset);
}
